// Stand-in for the Chartboost Unity SDK (ChartboostSDK): no network, so every cache or show request fails to load.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { InternetUnavailable }
	public enum CBClickError { }

	public class Chartboost : MonoBehaviour
	{
		/// <summary>
		/// Of all these events, only didFailToLoadInterstitial and didFailToLoadMoreApps are ever
		/// raised by this stub.
		/// </summary>
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo, didFailToLoadInPlay;
		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Action<CBLocation> didDismissMoreApps, didCloseMoreApps, didClickMoreApps, didCacheMoreApps, didDisplayMoreApps;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Action<CBLocation, CBClickError> didFailToRecordClick;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didCacheInPlay, willDisplayVideo;
		public static event Action didPauseClickForConfirmation;

		/// <summary>
		/// Only logs. The flag is not kept, so nothing is ever cached, automatically or otherwise.
		/// </summary>
		public static void setAutoCacheAds(bool autoCacheAds) { Debug.Log("Chartboost.setAutoCacheAds " + autoCacheAds); }

		public static void cacheInterstitial(CBLocation location) { FailInterstitial("cacheInterstitial", location); }

		public static void showInterstitial(CBLocation location) { FailInterstitial("showInterstitial", location); }

		public static void showMoreApps(CBLocation location)
		{
			Debug.Log("Chartboost.showMoreApps " + location);
			ServiceDriver.Later(() => { if (didFailToLoadMoreApps != null) didFailToLoadMoreApps(location, CBImpressionError.InternetUnavailable); });
		}

		static void FailInterstitial(string call, CBLocation location)
		{
			Debug.Log("Chartboost." + call + " " + location);
			ServiceDriver.Later(() => { if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.InternetUnavailable); });
		}
	}
}
