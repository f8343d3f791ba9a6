// Stand-in for the AdColony Unity plugin: zones are configured, but no video is available unless a test's own call makes one.
using System;
using UnityEngine;

public static class AdColony
{
	public static Action OnVideoStarted;
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;
	public static Action<bool, string> OnAdAvailabilityChange;

	static string[] zones = new string[0];
	static bool videoForTest;
	static string rewardName;
	static int rewardAmount;

	// Test switch: makes videos available in every configured zone; a V4VC video then rewards rewardAmount of rewardName.
	public static void SetVideoAvailableForTest(bool available, string rewardName = "Coins", int rewardAmount = 10)
	{
		videoForTest = available;
		AdColony.rewardName = rewardName;
		AdColony.rewardAmount = rewardAmount;
		foreach (var zone in zones)
			if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(available, zone);
	}

	public static void Configure(string client_options, string app_id, params string[] zone_ids)
	{
		Debug.Log(string.Format("AdColony.Configure {0} {1} [{2}]", client_options, app_id, string.Join(",", zone_ids)));
		zones = zone_ids;
	}

	public static string StatusForZone(string zone_id)
	{
		return Array.IndexOf(zones, zone_id) < 0 ? "invalid" : videoForTest ? "active" : "off";
	}

	public static bool IsVideoAvailable(string zone_id) { return videoForTest && Array.IndexOf(zones, zone_id) >= 0; }

	public static bool IsV4VCAvailable(string zone_id) { return IsVideoAvailable(zone_id); }

	public static bool ShowVideoAd(string zone_id) { return Play("ShowVideoAd", zone_id, false); }

	public static bool ShowV4VC(bool popup_result, string zone_id) { return Play("ShowV4VC", zone_id, true); }

	public static bool OfferV4VC(bool popup_result, string zone_id) { return Play("OfferV4VC", zone_id, true); }

	// A video starts now and ends on the next frame.
	static bool Play(string call, string zone_id, bool v4vc)
	{
		bool available = IsVideoAvailable(zone_id);
		Debug.Log(string.Format("AdColony.{0} {1}: {2}", call, zone_id, available ? "playing" : "no video"));
		if (!available) return false;
		if (OnVideoStarted != null) OnVideoStarted();
		ServiceDriver.Later(() =>
		{
			if (v4vc && OnV4VCResult != null) OnV4VCResult(true, rewardName, rewardAmount);
			if (OnVideoFinished != null) OnVideoFinished(true);
		});
		return true;
	}
}
