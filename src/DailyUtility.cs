using System;

/// <summary>
/// The daily map can be played once a UTC day: starting it locks it until the next UTC midnight.
/// </summary>
public static class DailyUtility
{
	public static DateTime DailyStartDateTimeUtc
	{
		get
		{
			long ticks = xDataPrefs.Get<long>("Daily", "LastPlayedUtcTicks", 0);
			return ticks == 0 ? DateTime.MinValue : new DateTime(ticks, DateTimeKind.Utc).Date.AddDays(1);
		}
	}

	public static bool DailyAvliable()
	{
		return DateTime.UtcNow >= DailyStartDateTimeUtc;
	}

	public static void Played()
	{
		xDataPrefs.Set("Daily", "LastPlayedUtcTicks", DateTime.UtcNow.Ticks);
		xDataPrefs.Save("Daily");
	}
}
