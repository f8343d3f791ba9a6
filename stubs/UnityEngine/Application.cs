// Stand-in for Unity's Application (UnityEngine): data folders from the host's settings, level loading through the host's scene builders, OpenURL/Quit logged.
namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying => true;
		public static string persistentDataPath => System.IO.Directory.CreateDirectory(Host.PersistentDataPath).FullName;
		public static string streamingAssetsPath => Host.StreamingAssetsPath;
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) => Host.RequestLoad(name, false);
		public static AsyncOperation LoadLevelAsync(string name) => Host.RequestLoad(name, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => Host.RequestLoad(name, true);

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void Quit() => Debug.Log("Application.Quit");
	}
}
