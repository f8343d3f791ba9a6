/*
 * Wraps a BatchPlugin component in one persistent MonoBehaviour and exposes static calls for
 * redeeming codes and restoring features. Awake keeps the first instance across scene loads and
 * adds the BatchPlugin. OnEnable then subscribes to its events, starts it with the current API key
 * and runs a one-time automatic restore. URL-redeem and automatic-offer events are forwarded to
 * static public delegates that stay set. Code redeem and restore each keep one pending
 * success/failure pair in instance fields, cleared after firing, and the isRedeeming and
 * isRestoring flags allow one request of each kind at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Batch;

public class TBAPlugin : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; the static RedeemCode and Restore calls go through it.
	/// </summary>
	private static TBAPlugin instance;
	
	private BatchPlugin BatchPlugin;

	private bool isInitialized = false;
	private bool isRedeeming = false;
	private bool isRestoring = false;

	public static RedeemAutomaticOfferHandler OnRedeemAutomaticOffer;
	public static RedeemURLCodeFoundHandler OnRedeemURLCodeFound;
	public static RedeemURLSuccessHandler OnRedeemURLSuccess;
	public static RedeemURLFailedHandler OnRedeemURLFailed;
	public static RestoreSuccessHandler OnAutoRestore;

	/// <summary>
	/// One pending pair per request kind, filled by doRedeemCode or doRestore and set back to null
	/// by the matching result handler once it has fired.
	/// </summary>
	private RedeemCodeSuccessHandler OnRedeemCodeSuccess;
	private RedeemCodeFailedHandler OnRedeemCodeFailed;
	private RestoreSuccessHandler OnRestoreSuccess;
	private RestoreFailedHandler OnRestoreFailed;
	
	void Awake() {
		if (!instance) {
			instance = this;
			DontDestroyOnLoad (this);
		} else {
			// Destroy(this) removes only this component, not its GameObject, and the return skips
			// adding a second BatchPlugin.
			Destroy (this);
			return;
		}		

		BatchPlugin = gameObject.AddComponent<BatchPlugin>();
	}

	void OnEnable() {
		if (!isInitialized && instance == this) {
			// Runs once, on the kept instance only (a duplicate has no BatchPlugin); isInitialized
			// keeps a later re-enable from subscribing the handlers twice, which would fire every
			// callback twice.
			Initialize ();
			AutoRestore ();
		}
	}

	private void Initialize() {
		Debug.Log(string.Format("[TBA][{0} mode][{1}]", (TBASettings.DevMode ? "dev" : "live"), (TBASettings.IsValidApiKey ? "valid key" : "invalid key")));
		BatchPlugin.RedeemAutomaticOffer += new RedeemAutomaticOfferHandler (BatchPlugin_RedeemAutomaticOffer);
		Config config = new Config ();
		// TBASettings.ApiKey resolves to the dev or live key depending on DevMode.
		config.AndroidAPIKey = TBASettings.ApiKey;
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		BatchPlugin.StartPlugin (config);
		BatchPlugin.RedeemURLCodeFound += new RedeemURLCodeFoundHandler(BatchPlugin_RedeemURLCodeFound);
		BatchPlugin.RedeemURLSuccess += new RedeemURLSuccessHandler (BatchPlugin_RedeemURLSuccess);
		BatchPlugin.RedeemURLFailed += new RedeemURLFailedHandler (BatchPlugin_RedeemURLFailed);
		BatchPlugin.RedeemCodeSuccess += new RedeemCodeSuccessHandler (BatchRedeemCodeSuccess);
		BatchPlugin.RedeemCodeFailed += new RedeemCodeFailedHandler (BatchRedeemCodeFailed);
		BatchPlugin.RestoreSuccess += new RestoreSuccessHandler (BatchRestoreSuccess);
		BatchPlugin.RestoreFailed += new RestoreFailedHandler (BatchRestoreFailed);

		isInitialized = true;
	}

	private void AutoRestore() {
		// Calls the static OnAutoRestore and then clears it, so each assigned listener is called
		// at most once.
		RestoreSuccessHandler onAutoRestore = delegate(List<Feature> features) {
			if (OnAutoRestore != null) {
				OnAutoRestore(features);
				OnAutoRestore = null;
			}
		};

		// The flag is written as 1 only on success, so a failed attempt is retried on the next
		// launch, while launches after a success just report an empty list.
		if (PlayerPrefs.GetInt ("TBAAutoRestore", 0) == 0) {
			doRestore (true,
				delegate(List<Feature> features) {
					Debug.Log (string.Format ("[TBA][AutoRestore] Success: {0}", features.Count));
					onAutoRestore (features);
					PlayerPrefs.SetInt ("TBAAutoRestore", 1);
				},
				delegate(FailReason reason) {
					Debug.Log (string.Format ("[TBA][AutoRestore] Failed: {0}", reason.ToString()));

					onAutoRestore (new List<Feature>());
				});
		} else {
			Debug.Log (string.Format ("[TBA][AutoRestore] Already auto restored."));
			// This branch calls OnAutoRestore synchronously inside OnEnable, so only a listener
			// assigned before that point receives it.
			onAutoRestore (new List<Feature>());
		}
	}

	private void BatchPlugin_RedeemAutomaticOffer (Offer offer) {
		if (OnRedeemAutomaticOffer != null) {
			OnRedeemAutomaticOffer(offer);
		}
	}

	private void BatchPlugin_RedeemURLCodeFound (string code) {
		if (OnRedeemURLCodeFound != null) {
			OnRedeemURLCodeFound (code);	
		}
	}

	private void BatchPlugin_RedeemURLSuccess (string code, Offer offer) {
		if (OnRedeemURLSuccess != null) {
			OnRedeemURLSuccess (code, offer);
		}
	}

	private void BatchPlugin_RedeemURLFailed (string code, FailReason reason, CodeErrorInfo infos) {
		if (OnRedeemURLFailed != null) {
			OnRedeemURLFailed (code, reason, infos);
		}
	}

	private void BatchRedeemCodeSuccess (string code, Offer offer) {
		if (OnRedeemCodeSuccess != null) {
			OnRedeemCodeSuccess (code, offer);
			OnRedeemCodeSuccess = null;
		}

		// Stopped whether or not a handler was pending.
		Handheld.StopActivityIndicator ();
		isRedeeming = false;
	}

	private void BatchRedeemCodeFailed (string code, FailReason reason, CodeErrorInfo infos) {
		if (OnRedeemCodeFailed != null) {
			OnRedeemCodeFailed (code, reason, infos);
			OnRedeemCodeFailed = null;
		}

		Handheld.StopActivityIndicator ();
		isRedeeming = false;
	}

	private bool doRedeemCode(string code, RedeemCodeSuccessHandler onRedeemCodeSuccess, RedeemCodeFailedHandler onRedeemCodeFailed) {
		// While a redeem is in flight, a second call returns false and leaves the first request's
		// handlers in place; only BatchRedeemCodeSuccess or BatchRedeemCodeFailed reset the flag.
		if (!isRedeeming) {
			isRedeeming = true;
		} else {
			return false;
		}

		Debug.Log (string.Format("[TBA][RedeemCode][{0}]", code));

		Handheld.StartActivityIndicator ();

		OnRedeemCodeSuccess = onRedeemCodeSuccess;
		OnRedeemCodeFailed = onRedeemCodeFailed;

		BatchPlugin.RedeemCode (code);

		return true;
	}

	public static bool RedeemCode(string code, RedeemCodeSuccessHandler onRedeemCodeSuccess, RedeemCodeFailedHandler onRedeemCodeFailed) {
		return instance.doRedeemCode (code, onRedeemCodeSuccess, onRedeemCodeFailed);
	}

	private void BatchRestoreSuccess (List<Feature> features) {
		if (OnRestoreSuccess != null) {
			OnRestoreSuccess (features);
			OnRestoreSuccess = null;
		}

		// Also runs after a frictionless restore, which never started the indicator.
		Handheld.StopActivityIndicator ();
		isRestoring = false;
	}

	private void BatchRestoreFailed (FailReason reason) {
		if (OnRestoreFailed != null) {
			OnRestoreFailed (reason);
			OnRestoreFailed = null;
		}

		Handheld.StopActivityIndicator ();
		isRestoring = false;
	}

	private bool doRestore(bool frictionless, RestoreSuccessHandler onRestoreSuccess, RestoreFailedHandler onRestoreFailed) {
		// For example, a Restore call made while the automatic restore is still pending returns
		// false, and its handlers are never stored.
		if (!isRestoring) {
			isRestoring = true;
		} else {
			return false;
		}

		if (frictionless) {
			Debug.Log (string.Format ("[TBA][Restore][frictionless]"));
		} else {
			Debug.Log (string.Format ("[TBA][Restore]"));
			Handheld.StartActivityIndicator ();
		}

		OnRestoreSuccess = onRestoreSuccess;
		OnRestoreFailed = onRestoreFailed;

		BatchPlugin.Restore ();

		return true;
	}


	public static bool Restore(RestoreSuccessHandler onRestoreSuccess, RestoreFailedHandler onRestoreFailed) {
		return instance.doRestore (false, onRestoreSuccess, onRestoreFailed);
	}

}
