// Stand-in for Unity's Screen and SleepTimeout (UnityEngine): a landscape phone-sized screen that records settings.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1136;
		public static int height { get; private set; } = 640;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}
}
