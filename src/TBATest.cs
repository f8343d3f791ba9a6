/*
 * Exercises TBAPlugin from a simple on-screen panel. Start assigns logging listeners to each
 * static TBAPlugin delegate. OnGUI draws RedeemCode and Restore buttons whose per-call handlers
 * append results to a text log shown under the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using Batch;

public class TBATest : MonoBehaviour {

	string log = string.Empty;

	// Use this for initialization
	void Start () {
		Log (">>> Starting <<<");

		TBAPlugin.OnRedeemAutomaticOffer = delegate(Offer offer) {
			Log(string.Format("OnRedeemAutomaticOffer: {0}|{1}|{2}|{3}", offer.Reference, offer.Features.Count, offer.Resources.Count, offer.AdditionalParameters.Count));
		};

		TBAPlugin.OnRedeemURLCodeFound = delegate(string code) {
			Log(string.Format("OnRedeemURLCodeFound: {0}", code));
		};
		
		TBAPlugin.OnRedeemURLSuccess = delegate(string code, Offer offer) {
			Log(string.Format("OnRedeemURLSuccess: {0}|{1}|{2}|{3}|{4}", code, offer.Reference, offer.Features.Count, offer.Resources.Count, offer.AdditionalParameters.Count));
		};
		
		TBAPlugin.OnRedeemURLFailed = delegate(string code, FailReason reason, CodeErrorInfo infos) {
			Log(string.Format("OnRedeemURLFailed: {0}|{1}|{2}", code, reason, infos.Type));
		};

		// Assigned in Start, so it catches only an automatic-restore result that arrives after
		// this point.
		TBAPlugin.OnAutoRestore = delegate(List<Feature> features) {
			Log(string.Format("OnAutoRestore: {0}", features.Count));
		};
	}

	void OnGUI() {
		// Each button is a tenth of the screen height, for example 192 pixels on a 1920-pixel-tall
		// screen.
		int height = Screen.height / 10;

		GUILayout.BeginArea (new Rect (0, 10, Screen.width, Screen.height));

		if (GUILayout.Button ("RedeemCode", GUILayout.Height (height))) {
			// Uses a fixed code and ignores the bool result, so a press while a redeem is pending
			// adds nothing to the log.
			TBAPlugin.RedeemCode ("offersinglecode",
			                     delegate(string code, Offer offer) {
				Log (string.Format ("OnRedeemCodeSuccess: {0}|{1}|{2}|{3}|{4}", code, offer.Reference, offer.Features.Count, offer.Resources.Count, offer.AdditionalParameters.Count));
			}, delegate(string code, FailReason reason, CodeErrorInfo infos) {
				Log (string.Format ("OnRedeemCodeFailed: {0}|{1}|{2}", code, reason, infos.Type));
			});
		}

		if (GUILayout.Button ("Restore", GUILayout.Height (height))) {
			TBAPlugin.Restore (delegate(List<Feature> features) {
				Log(string.Format("OnRestoreSuccess: {0}", features.Count));
			}, delegate(FailReason reason) {
				Log(string.Format("OnRestoreFailed: {0}", reason));
			});
		}

		GUILayout.Label (log);

		GUILayout.EndArea ();
	}

	void Log(string msg) {
		// The log only grows, and each entry adds one line to the label redrawn on every OnGUI
		// pass.
		log += msg + "\n";
	}
}
