// Stand-in for the SponsorPay Unity plugin (SponsorPay): no network, so requests fail and no offers exist, except coins a test's own call has earned.
using System;
using UnityEngine;

namespace SponsorPay
{
	public class RequestError
	{
		public string Type { get; private set; }
		public string Code { get; private set; }
		public string Message { get; private set; }
		internal RequestError(string type, string code, string message) { Type = type; Code = code; Message = message; }
	}

	public class SponsorPayPlugin
	{
		/// <summary>
		/// OnNativeExceptionReceived is never raised by this stub.
		/// </summary>
		public event Action<string> OnNativeExceptionReceived;
		public event Action<double, string> OnDeltaOfCoinsReceived;
		public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
		public event Action<string> OnOfferWallResultReceived;
		public event Action<bool> OnBrandEngageRequestResponseReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
		public event Action<string> OnBrandEngageResultReceived;

		static double earned;
		static int transactions;

		// Test switch: coins earned on the offer wall; the next RequestNewCoins reports them as its delta.
		public static void EarnCoinsForTest(double coins) { earned += coins; }

		/// <summary>
		/// Only logs. The security token is ignored and no session is opened.
		/// </summary>
		public void Start(string appId, string userId, string securityToken)
		{
			Debug.Log(string.Format("SponsorPayPlugin.Start {0} {1}", appId, userId));
		}

		public void ShowVCSNotifications(bool show) { Debug.Log("SponsorPayPlugin.ShowVCSNotifications " + show); }

		public void ShowBrandEngageRewardNotification(bool show) { Debug.Log("SponsorPayPlugin.ShowBrandEngageRewardNotification " + show); }

		public void RequestNewCoins()
		{
			Debug.Log("SponsorPayPlugin.RequestNewCoins");
			double delta = earned;
			earned = 0;
			if (delta != 0)
			{
				string id = "transaction-" + ++transactions;
				ServiceDriver.Later(() => { if (OnDeltaOfCoinsReceived != null) OnDeltaOfCoinsReceived(delta, id); });
			}
			else
				ServiceDriver.Later(() => { if (OnDeltaOfCoinsRequestFailed != null) OnDeltaOfCoinsRequestFailed(new RequestError("NETWORK_ERROR", "-1", "No network")); });
		}

		public void LaunchOfferWall(string currencyName)
		{
			Debug.Log("SponsorPayPlugin.LaunchOfferWall " + currencyName);
			// No offer wall is shown, and the only result ever reported is "ERROR".
			ServiceDriver.Later(() => { if (OnOfferWallResultReceived != null) OnOfferWallResultReceived("ERROR"); });
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			Debug.Log("SponsorPayPlugin.RequestBrandEngageOffers " + currencyName);
			ServiceDriver.Later(() => { if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(false); });
		}

		public void StartBrandEngage()
		{
			Debug.Log("SponsorPayPlugin.StartBrandEngage");
			ServiceDriver.Later(() => { if (OnBrandEngageResultReceived != null) OnBrandEngageResultReceived("ERROR"); });
		}
	}
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
	public static SponsorPay.SponsorPayPlugin PluginInstance { get; private set; }

	void Awake() { PluginInstance = new SponsorPay.SponsorPayPlugin(); }
}
