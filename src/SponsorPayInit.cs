/*
 * Starts the SponsorPay plugin as a persistent singleton and turns coin deltas into player cash.
 * Start adds the plugin component, starts it with the android array's ID and token plus the device
 * identifier, and subscribes the result handlers. Resuming from pause begins a retry chain: each
 * coin request's success or failure schedules the next one after a doubling delay, until seven
 * requests have run or the app pauses again. Static entry points forward to the kept instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SponsorPay;

public class SponsorPayInit : MonoBehaviour {

	private SponsorPayPlugin sponsorPayPlugin = null;
	
	public string[] ios = new string[2]{ "AppId", "SecurityToken" };
	public string[] android = new string[2]{ "AppId", "SecurityToken" };
	public string customCurrencyName = "CustomCurrencyName";
	public bool showNotification = true;

	#region instance
	private static SponsorPayInit instance;
	
	private static SponsorPayInit Instance
	{
		get
		{
			return SponsorPayInit.instance;
		}
	}
	#endregion
	
	/// VCS - retry delays 1s 2s 4s 8s 16s 32s 64s
	bool vcsCoroutine = false;
	/// <summary>
	/// -1 means no chain is active; 0 to 6 pick the next delay as 2 to that power, and 7 ends the
	/// chain.
	/// </summary>
	int vcsTag = -1;

	void Awake ()
	{
	    #region SponsorPay
		//	Simple singleton, initialize if empty, delete any other instances of this component, and set to not get destroyed on level load.
		if (instance == null)
		{
			SponsorPayInit.instance = this;
			DontDestroyOnLoad(transform.gameObject);
		}
		else
		{
			Destroy(this);
		}
	}
	void Start ()
	{
		// The plugin component is added by type name, then its static PluginInstance is read; if
		// that is null, no handlers are attached and only an error is logged.
		gameObject.AddComponent("SponsorPayPluginMonoBehaviour");
		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		if(sponsorPayPlugin != null)
		{
			string deviceID = SystemInfo.deviceUniqueIdentifier;
			sponsorPayPlugin.Start(android[0], deviceID, android[1]);
			sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
			sponsorPayPlugin.OnDeltaOfCoinsReceived += OnSPDeltaOfCoinsReceived;
			sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;
			sponsorPayPlugin.OnOfferWallResultReceived += OnSPOfferWallResultReceived;
			sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
			sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
			sponsorPayPlugin.OnBrandEngageResultReceived += OnSPBrandEngageResultReceived;
			sponsorPayPlugin.ShowVCSNotifications(showNotification);
			sponsorPayPlugin.ShowBrandEngageRewardNotification(showNotification);
			Debug.Log("[SponsorPay] Initialized.");
		}
		else
		{
			Debug.LogError("[SponsorPay] Uninitialized.");
		}
	}
	
	IEnumerator RequestNewCoinsCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		Debug.Log("[SponsorPay][VCS] "+delay);
		// vcsTag is bumped before the wait flag clears, so when the result handler calls
		// createVCSCoroutine the next step uses the doubled delay.
		sponsorPayPlugin.RequestNewCoins();
		vcsTag++;
		vcsCoroutine = false;
	}
	void createVCSCoroutine()
	{
		// Runs only while a chain is active and no wait is pending. Example: vcsTag 3 waits 2^3 =
		// 8 seconds; once vcsTag passes 6 the chain resets to -1 instead.
		if (vcsTag != -1 && !vcsCoroutine)
		{
			if (vcsTag <= 6)
			{
				float seconds = Mathf.Pow(2f, vcsTag);
				StartCoroutine("RequestNewCoinsCoroutine", seconds);
				vcsCoroutine = true;
			}
			else
			{
				vcsTag = -1;
				vcsCoroutine = false;
			}
		}
	}
	void OnApplicationPause(bool isPause)
	{
		if (sponsorPayPlugin != null)
		{
			if (isPause)
			{
				// Pausing cancels the chain and any pending wait, so no request fires in the
				// background; resuming restarts it from the 1 second delay.
				vcsTag = -1;
				if (vcsCoroutine)
				{
					StopCoroutine("RequestNewCoinsCoroutine");
					vcsCoroutine = false;
				}
			}
			else
			{
				vcsTag = 0;
				createVCSCoroutine();
			}
		}
	}
	
	#region handle event
	private void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.LogError("[SponsorPay][SDK]: "+message);
	}
	
	private void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId) 
	{
		string message = string.Format("Delta of coins request succeeded.\nDelta of coins: {0}\nTransaction ID: {1}", deltaOfCoins.ToString(), lastTransactionId);
		Debug.Log("[SponsorPay][VCS]: "+message);
		OnReward(deltaOfCoins);
		createVCSCoroutine();
	}
	
	private void OnSPDeltaOfCoinsRequestFailed(RequestError error) 
	{
		string message = string.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}", error.Type,error.Code,error.Message);
		Debug.LogWarning("[SponsorPay][VCS]: "+message);
		createVCSCoroutine();
	}
	
	private void OnSPBrandEngageResponseReceived(bool offersAvailable) 
	{
		string message = offersAvailable ? "Offers are available" : "No offers";
		Debug.Log("[SponsorPay][MBE]: "+message);
		if (offersAvailable)
		{
			// Video offers start as soon as the request reports any available, with no further
			// prompt here.
			sponsorPayPlugin.StartBrandEngage();
		}
	}
	
	private void OnSPBrandEngageErrorReceived(string message) 
	{
		Debug.LogWarning("[SponsorPay][MBE]: "+message);
	}
	
	private void OnSPBrandEngageResultReceived(string message)
	{			
		Debug.Log("[SponsorPay][MBE]: "+message);
	}
	
	private void OnSPOfferWallResultReceived(string message) 
	{
		Debug.Log("[SponsorPay][OW]: "+message);
	}
	#endregion
	
	private void OnReward(double rewards)
	{
		// The cast truncates toward zero, so a delta of 12.9 credits 12 cash and -3.5 removes 3.
		int coins = (int)rewards;
		GameController.PlusOrMinusPlayerCash(coins);
	}
	
	
	//	Warning: only call this function when the user tap "request new coins"
	private void requestNewCoins()
	{
		sponsorPayPlugin.RequestNewCoins();
	}
	
	private void showOfferWall()
	{
		sponsorPayPlugin.LaunchOfferWall(customCurrencyName);
	}
	
	private void showBrandEngage()
	{
		sponsorPayPlugin.RequestBrandEngageOffers(customCurrencyName, true);
	}

	/// <summary>
	/// These static wrappers read the singleton directly; calling them before Awake has set it
	/// throws on the null instance.
	/// </summary>
	public static void RequestNewCoins()
	{
		Instance.requestNewCoins();
	}
	public static void ShowOfferWall()
	{
		Instance.showOfferWall();
	}
	public static void ShowBrandEngage()
	{
		Instance.showBrandEngage();
	}
    #endregion
}
