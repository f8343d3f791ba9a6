using System;
using System.Collections.Generic;
using UnityEngine;

public class AdColonyInit : MonoBehaviour 
{
	public string version;

	public string iOS_appId;
	public List<string> iOS_zoneIds;
	public List<string> iOS_v4vcIds;

	public string Android_appId;
	public List<string> Android_zoneIds;
	public List<string> Android_v4vcIds;
	string[] zoneIds;
	string[] v4vcIds;
	List<AudioSource> audios;
	#region instance
	private static AdColonyInit instance;
	
	private static AdColonyInit Instance
	{
		get
		{
			return AdColonyInit.instance;
		}
	}
	#endregion
	
	void Awake ()
	{
		//	Simple singleton, initialize if empty, delete any other instances of this component, and set to not get destroyed on level load.
		if (instance == null)
		{
			AdColonyInit.instance = this;
			DontDestroyOnLoad(transform.gameObject);
		}
		else
		{
			Destroy(this);
		}

	}
	void Start ()
	{
		audios = new List<AudioSource>();
#if UNITY_IOS
		Initialize(version, iOS_appId, iOS_zoneIds, iOS_v4vcIds);
#else
		Initialize(version, Android_appId, Android_zoneIds, Android_v4vcIds);
#endif
	}
	void Initialize (string version, string appId, List<string> zoneIds, List<string> v4vcIds)
	{
		this.zoneIds = zoneIds.ToArray();
		this.v4vcIds = v4vcIds.ToArray();
		string store = string.Empty;
#if UNITY_IOS
		store = "ios";
#elif UNITY_ANDROID
		store = "google";
#else
		store = "flurry";
#endif
		string client_options = String.Format("version:{0},store:{1}", version, store);

		List<string> all_zone_ids = new List<string>();
		all_zone_ids.AddRange(zoneIds);
		all_zone_ids.AddRange(v4vcIds);

		AdColony.OnVideoStarted = OnVideoStarted;
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColony.OnV4VCResult = OnV4VCResult;
		AdColony.OnAdAvailabilityChange = OnAdAvailabilityChange;
		AdColony.Configure(client_options, appId, all_zone_ids.ToArray());
	}
	/* Audio Management */
	void Pause()
	{
		audios.ForEach (audio => audio.Pause ());
	}
	void Resume()
	{
		audios.ForEach (audio => audio.Play ());
	}
	/* Event Management */
	private void OnVideoStarted ()
	{
		Debug.Log("On Video Started");
		Pause();
	}
	void OnVideoFinished (bool ad_was_shown)
	{
		Debug.Log("On Video Finished, and Ad was shown: "+ad_was_shown);
		Resume();
		if (_callback != null)
		{
			_callback(ad_was_shown);
			_callback = null;
		}
	}
	void OnV4VCResult (bool success, string name, int amount)
	{
		if (success) 
		{
			Debug.Log ("V4VC SUCCESS: name = " + name + ", amount = " + amount);
			if (name == "Coins")
			{
				GameController.PlusOrMinusPlayerCash(amount);
			}
		}
		else
			Debug.LogWarning ("V4VC FAILED!");
	}
	void OnAdAvailabilityChange (bool avail, string zone_id)
	{
		Debug.Log("Ad Availability Changed to available=" + avail + " In zone: " + zone_id);
	}
	/* UI Management */
	void findAudio()
	{
		audios.Clear();
		foreach (AudioSource audio in (AudioSource[])FindObjectsOfType (typeof (AudioSource)))
		{
			if (audio.isPlaying == true)
			{
				audios.Add(audio);
			}
		}
	}
	bool playVideo(int zone_idx = -1)
	{
		findAudio();
		if (zone_idx <= -1 || zone_idx >= zoneIds.Length)
		{
			zone_idx = UnityEngine.Random.Range(0, zoneIds.Length);
		}
		string zone_id = zoneIds[zone_idx];
		Debug.Log("Status for zone: " + AdColony.StatusForZone(zone_id));
		if (AdColony.IsVideoAvailable(zone_id))
		{
			Debug.Log(string.Format("Play Video[index:{0}]", zone_idx));
			return AdColony.ShowVideoAd(zone_id);
		}
		else
		{
			Debug.Log(string.Format("Video[index:{0}] Not Available", zone_idx));
			return false;
		}
	}
	bool doV4VC(bool isOffer, bool popup_result, int v4vc_idx = -1)
	{
		findAudio();
		if (v4vc_idx <= -1 || v4vc_idx >= v4vcIds.Length)
		{
			v4vc_idx = UnityEngine.Random.Range(0, v4vcIds.Length);
		}
		string zone_id = v4vcIds[v4vc_idx];
		Debug.Log("Status for zone: " + AdColony.StatusForZone(zone_id));
		if (AdColony.IsV4VCAvailable(zone_id))
		{
			Debug.Log(String.Format("Do V4VC[index:{0}]", v4vc_idx));
			if (isOffer)
			{ 
				AdColony.OfferV4VC(popup_result, zone_id); 
			}
			else 
			{ 
				AdColony.ShowV4VC(popup_result, zone_id);
			}
			return true;
		}
		else
		{
			Debug.Log(String.Format("V4VC[index:{0}] Not Available", v4vc_idx));
			return false;
		}
	}
	static Action<bool> _callback;
	public static void ShowVideoAd(int zone_idx = -1, Action<bool> callback = null)
	{
		_callback = callback;
		if (!Instance.playVideo(zone_idx) && _callback != null)
		{
			_callback(false);
			_callback = null;
		}
	}
	public static void OfferV4VC(int v4vc_idx = -1) { Instance.doV4VC(true, true, v4vc_idx); }
	public static void OfferV4VC(bool popup_result, int v4vc_idx = -1) { Instance.doV4VC(true, popup_result, v4vc_idx); }
	public static void ShowV4VC(int v4vc_idx = -1, Action<bool> callback = null)
	{
		_callback = callback;
		if (!Instance.doV4VC(false, _callback == null, v4vc_idx) && _callback != null)
		{
			_callback(false);
			_callback = null;
		}
	}
	public static void ShowV4VC(bool popup_result, int v4vc_idx = -1) { Instance.doV4VC(false, popup_result, v4vc_idx); }
}
