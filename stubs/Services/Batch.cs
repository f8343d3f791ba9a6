// Stand-in for the Batch Unity plugin (Batch): redeem codes are refused and restores find nothing, unless a test's own call accepts a code.
using System.Collections.Generic;
using UnityEngine;

namespace Batch
{
	public delegate void RedeemAutomaticOfferHandler(Offer offer);
	public delegate void RedeemURLCodeFoundHandler(string code);
	public delegate void RedeemURLSuccessHandler(string code, Offer offer);
	public delegate void RedeemURLFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
	public delegate void RedeemCodeSuccessHandler(string code, Offer offer);
	public delegate void RedeemCodeFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
	public delegate void RestoreSuccessHandler(List<Feature> features);
	public delegate void RestoreFailedHandler(FailReason reason);

	public enum FailReason { INVALID_CODE }
	public enum CodeErrorType { INVALID }

	public class CodeErrorInfo
	{
		public CodeErrorType Type;
	}

	public class Feature
	{
		public string Reference;
	}

	public class Resource
	{
		public string Reference;
		public int Quantity;
	}

	public class Offer
	{
		public string Reference;
		public List<Feature> Features = new List<Feature>();
		public List<Resource> Resources = new List<Resource>();
		public Dictionary<string, string> AdditionalParameters = new Dictionary<string, string>();
	}

	public class Config
	{
		public string AndroidAPIKey;
	}

	public class BatchPlugin : MonoBehaviour
	{
		/// <summary>
		/// RedeemAutomaticOffer and the RedeemURL events are never raised by this stub. Only
		/// RedeemCodeSuccess or RedeemCodeFailed, and RestoreSuccess, are raised, each through
		/// ServiceDriver.Later.
		/// </summary>
		public event RedeemAutomaticOfferHandler RedeemAutomaticOffer;
		public event RedeemURLCodeFoundHandler RedeemURLCodeFound;
		public event RedeemURLSuccessHandler RedeemURLSuccess;
		public event RedeemURLFailedHandler RedeemURLFailed;
		public event RedeemCodeSuccessHandler RedeemCodeSuccess;
		public event RedeemCodeFailedHandler RedeemCodeFailed;
		public event RestoreSuccessHandler RestoreSuccess;
		public event RestoreFailedHandler RestoreFailed;

		static readonly Dictionary<string, Offer> offersForTest = new Dictionary<string, Offer>();

		// Test switch: the code is redeemed for this offer from now on (null refuses it again).
		public static void AcceptCodeForTest(string code, Offer offer)
		{
			if (offer == null) offersForTest.Remove(code);
			else offersForTest[code] = offer;
		}

		/// <summary>
		/// Only logs the key. No SDK session is started, and the rest of the config is not read.
		/// </summary>
		public void StartPlugin(Config config) { Debug.Log("BatchPlugin.StartPlugin " + config.AndroidAPIKey); }

		public void RedeemCode(string code)
		{
			Offer offer;
			bool accepted = offersForTest.TryGetValue(code, out offer);
			Debug.Log(string.Format("BatchPlugin.RedeemCode {0}: {1}", code, accepted ? "accepted" : "refused"));
			if (accepted)
				ServiceDriver.Later(() => { if (RedeemCodeSuccess != null) RedeemCodeSuccess(code, offer); });
			else
				ServiceDriver.Later(() => { if (RedeemCodeFailed != null) RedeemCodeFailed(code, FailReason.INVALID_CODE, new CodeErrorInfo { Type = CodeErrorType.INVALID }); });
		}

		public void Restore()
		{
			Debug.Log("BatchPlugin.Restore: nothing to restore");
			ServiceDriver.Later(() => { if (RestoreSuccess != null) RestoreSuccess(new List<Feature>()); });
		}
	}
}
