// Stand-in for Unity's Handheld (UnityEngine): vibration and the activity indicator are logged.
namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		public static void Vibrate() => Debug.Log("Handheld.Vibrate");
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Debug.Log("Handheld.SetActivityIndicatorStyle " + style);
		public static void StartActivityIndicator() => Debug.Log("Handheld.StartActivityIndicator");
		public static void StopActivityIndicator() => Debug.Log("Handheld.StopActivityIndicator");
	}
}
