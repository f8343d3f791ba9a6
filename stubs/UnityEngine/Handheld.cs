// Stand-in for Unity's Handheld (UnityEngine): the activity indicator is logged.
namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle { Large = 0 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Debug.Log("Handheld.SetActivityIndicatorStyle " + style);
		public static void StartActivityIndicator() => Debug.Log("Handheld.StartActivityIndicator");
		public static void StopActivityIndicator() => Debug.Log("Handheld.StopActivityIndicator");
	}
}
