/*
 * Wires the Batch plugin's redeem and restore callbacks at Start and turns redeemed offers into
 * game rewards. Automatic offers go through checkFeaturesAndResources, which grants ad removal or
 * diamonds on GameController and returns the text for a congratulation alert. An auto restore
 * reapplies the restored features, then redeems a fixed code. A success for that code is announced
 * only when the offer's reference matches.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class BatchManager : MonoBehaviour
{
	void Awake()
	{
	}
	// Use this for initialization
	void Start ()
	{
		Debug.Log (">>> BatchManager <<<");
		TBAPlugin.OnRedeemAutomaticOffer = OnRedeemAutomaticOffer;
		TBAPlugin.OnRedeemURLCodeFound = OnURLWithCodeFound;
		TBAPlugin.OnRedeemURLSuccess = OnRedeemURLSuccess;
		TBAPlugin.OnRedeemURLFailed = OnRedeemURLFailed;
		TBAPlugin.OnAutoRestore = OnAutoRestore;
	}

	void OnRedeemAutomaticOffer(Batch.Offer offer)
	{
		string msg = checkFeaturesAndResources(offer.Features, offer.Resources, offer.AdditionalParameters);
		UIMessage.ShowAlert(string.Format("Congrats!\nYou've unlocked the {0}!", msg), null, true);
	}

	void OnURLWithCodeFound (string code) {
	}

	void OnRedeemURLSuccess (string code, Batch.Offer offer) {
	}

	void OnRedeemURLFailed (string code, Batch.FailReason reason, Batch.CodeErrorInfo infos) {
	}
	
	void OnAutoRestore(List<Batch.Feature> features)
	{
		// Resources are passed as null, so a restore only reapplies features such as ad removal
		// and grants no diamonds.
		Debug.Log(string.Format("[TBA] Auto restore {0}", checkFeaturesAndResources(features, null)));
		redeemAppGratis();
	}
	
	void OnRedeemCodeSuccess(string code, Batch.Offer offer)
	{
		if (offer.Reference == "APPGRATIS")
		{
			string msg = checkFeaturesAndResources(offer.Features, offer.Resources, offer.AdditionalParameters);
			UIMessage.ShowAlert(string.Format("Congrats!\nYou've unlocked the {0} thanks to AppGratis!", msg), null, true);
		}
	}
	
	void OnRedeemCodeFailed(string code, Batch.FailReason reason, Batch.CodeErrorInfo infos)
	{
		Debug.LogError(string.Format("Redeem code [{0}] failed: {1}|{2}", code, reason, infos.Type));
	}
	
	#region codes management
	
	void redeemAppGratis()
	{
		TBAPlugin.RedeemCode("appgratis", OnRedeemCodeSuccess, OnRedeemCodeFailed);
	}
	#endregion
	
	#region utils
	/// <summary>
	/// Applies rewards as it builds the text: REMOVEADS sets the ad flag, DIAMOND adds its
	/// quantity, and other references are ignored. With REMOVEADS and 50 diamonds it returns
	/// "ad-free version and 50 diamonds"; with diamonds only, "50 diamonds".
	/// </summary>
	string checkFeaturesAndResources(List<Batch.Feature> features,  List<Batch.Resource> resources, Dictionary<string, string> additionalParameters = null)
	{
		string msg = string.Empty;
		if (features != null) features.ForEach(feature =>
    {
      switch (feature.Reference)
      {
        case "REMOVEADS":
          if (!GameController.RemoveAds)
            GameController.RemoveAds = true;
          msg += "ad-free version";
          break;
        default: break;
      }
    });
		if (resources != null) resources.ForEach (resource => {
      switch (resource.Reference)
      {
        case "DIAMOND":
          GameController.PlusOrMinusPlayerDiamond (resource.Quantity);
          // The joining word is added only when earlier text exists.
          msg += string.Format (string.IsNullOrEmpty (msg) ? "{0} diamonds" : " and {0} diamonds", resource.Quantity);
          break;
        default: break;
      }
    });
		return msg;
	}
	#endregion
}
