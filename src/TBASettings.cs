/*
 * Keeps API keys, a URL scheme and a dev-mode switch in a ScriptableObject, read through static
 * properties backed by one lazily obtained instance. Instance first loads the TBASettings asset
 * from Resources and, if none is found, creates an in-memory one, so the properties always have an
 * object to read. The public properties read and write only the android fields. ApiKey picks the
 * dev or live key from DevMode, and the validity checks test only the shape of the strings.
 */
using UnityEngine;

public class TBASettings : ScriptableObject {

	private const string tbaSettingsAssetName = "TBASettings";
	private const string tbaSettingsPath = "Batch/Resources";
	private const string tbaSettingsAssetExtension = ".asset";

	private static TBASettings instance;

	[SerializeField]
	private string androidDevApiKey = string.Empty;

	[SerializeField]
	private string androidLiveApiKey = string.Empty;

	[SerializeField]
	private string androidUrlScheme = string.Empty;

	/// <summary>
	/// Defaults to true, so an instance created when no asset loads reports dev mode with empty
	/// keys.
	/// </summary>
	[SerializeField]
	private bool androidDevMode = true;

	[SerializeField]
	private string iosDevApiKey = string.Empty;

	[SerializeField]
	private string iosLiveApiKey = string.Empty;

	[SerializeField]
	private string iosUrlScheme = string.Empty;

	[SerializeField]
	private bool iosDevMode = true;


	private static TBASettings Instance {
		get {
			// Load if null
			if (instance == null) {
				instance = Resources.Load(tbaSettingsAssetName) as TBASettings;

				// Create if null
				if (instance == null) {
					instance = ScriptableObject.CreateInstance<TBASettings>();
				}
			}
			return instance;
		}
	}

	public static string DevApiKey {
		get {
			return Instance.androidDevApiKey;
		}
		set {
			// Each setter writes the field and calls DirtyEditor only when the value actually
			// changes.
			if(Instance.androidDevApiKey != value){
				Instance.androidDevApiKey = value;
				DirtyEditor();
			}
		}
	}

	public static string LiveApiKey {
		get {
			return Instance.androidLiveApiKey;
		}
		set {
			if(Instance.androidLiveApiKey != value){
				Instance.androidLiveApiKey = value;
				DirtyEditor();
			}
		}
	}

	public static string UrlScheme {
		get {
			return Instance.androidUrlScheme;
		}
		set {
			if(Instance.androidUrlScheme != value){
				Instance.androidUrlScheme = value;
				DirtyEditor();
			}
		}
	}

	public static bool DevMode {
		get {
			return Instance.androidDevMode;
		}
		set {
			if(Instance.androidDevMode != value){
				Instance.androidDevMode = value;
				DirtyEditor();
			}
		}
	}

	public static string ApiKey {
		get {
			return DevMode ? DevApiKey : LiveApiKey;
		}
	}

	public static bool IsValidApiKey {
		get {
			// Checks length only: a 30-character key passes, while 29 or 31 characters fail, and
			// the characters themselves are not inspected.
			return ApiKey != null && ApiKey.Length == 30;
		}
	}

	public static bool IsValidUrlScheme {
		get {
			// All three conditions must hold: "batch" followed by ten more characters passes,
			// while a 15-character string with any other start fails.
			return UrlScheme != null && UrlScheme.Length == 15 && UrlScheme.StartsWith("batch");
		}
	}

	private static void DirtyEditor() {
	}
}
