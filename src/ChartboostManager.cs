/*
 * Keeps one persistent manager that sets up the Chartboost SDK and offers calls to show its
 * interstitial and more-apps screens. Awake keeps the first instance and destroys any later object
 * carrying this script. OnEnable then subscribes the SDK event handlers once. Start creates a
 * separate persistent object hosting the Chartboost component, turns on ad auto-caching and caches
 * an interstitial at the default location. Every event handler only writes a prefixed log line, so
 * SDK events leave game state untouched.
 */
using System;
using UnityEngine;
using ChartboostSDK;

public class ChartboostManager : MonoBehaviour 
{
	#region instance
	/// <summary>
	/// Static so any scene can reach the kept manager through Instance; it stays null until the
	/// first Awake runs, so Instance returns null before then.
	/// </summary>
	private static ChartboostManager mInstance = null;
	
	public static ChartboostManager Instance
	{
		get
		{
			return ChartboostManager.mInstance;
		}
	}
	#endregion

	bool hasShown = false;
	bool delegatesSet = false;
	/// <summary>
	/// Destroys the whole duplicate GameObject, not only this component, so anything else attached
	/// to that object goes with it.
	/// </summary>
	void Awake ()
	{
		//Check for existing instance of this script.
		if(mInstance == null)
		{
			mInstance = this;	//If no instance, set this instance as the official instance.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);	//Otherwise, destroy this object.
		}
	}

	/// <summary>
	/// Only the kept instance adds the delegates, and only once: a duplicate's OnEnable still runs
	/// before its deferred Destroy, and a re-enable would register every handler again.
	/// </summary>
	void OnEnable()
	{
		if (mInstance == this && !delegatesSet)
		{
			SetupDelegates();
			delegatesSet = true;
		}
	}
	/// <summary>
	/// The SDK component lives on its own object created here, kept across scene loads like the
	/// manager. Auto-caching is turned on and an interstitial is cached at the default location,
	/// the same location ShowInterstitial uses, so one can be ready when it is called.
	/// </summary>
	void Start ()
	{
		GameObject go = new GameObject("ChartboostInit");
		go.AddComponent<Chartboost>();
		DontDestroyOnLoad (go);

		Chartboost.setAutoCacheAds(true);
		Chartboost.cacheInterstitial(CBLocation.Default);
	}

	/// <summary>
	/// Subscribes with +=, so each call adds another copy of every handler; it must run at most
	/// once per object, as OnEnable ensures through delegatesSet. Nothing here unsubscribes, so the
	/// SDK's static events keep pointing at this object.
	/// </summary>
	void SetupDelegates ()
	{
		#region Delegates interstitial
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		#endregion
		
		#region Delegates more apps
		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;
		Chartboost.didClickMoreApps += didClickMoreApps;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.didDisplayMoreApps += didDisplayMoreApps;
		#endregion
		
		#region Delegates for reacting to failures.
		Chartboost.didFailToRecordClick += didFailToRecordClick;
		#endregion
		
		#region Delegates for reacting to rewarded video.
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
		#endregion
		
		#region Delegates for reacting to deprecated InPlay.
		Chartboost.didCacheInPlay += didCacheInPlay;
		Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
		Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
		Chartboost.willDisplayVideo += willDisplayVideo;
		#endregion
	}

	#region interstitial
	/// <summary>
	/// Like every handler in this class, this one only logs: the error and location go into the
	/// message, and nothing else reacts to the failure.
	/// </summary>
	private void didFailToLoadInterstitial (CBLocation location, CBImpressionError error) {
		AddLog(string.Format("didFailToLoadInterstitial: {0} at location {1}",error, location));
	}
	
	private void didDismissInterstitial(CBLocation location){
		AddLog("didDismissInterstitial: "+location);
	}
	
	private void didCloseInterstitial(CBLocation location) {
		AddLog("didCloseInterstitial: "+location);
	}
	
	private void didClickInterstitial(CBLocation location) {
		AddLog("didClickInterstitial: "+location);
	}
	
	private void didCacheInterstitial(CBLocation location) {
		AddLog("didCacheInterstitial: "+location);
	}
	
	/// <summary>
	/// Answers true for every location after logging the decision; the more-apps and rewarded-video
	/// counterparts answer false.
	/// </summary>
	private bool shouldDisplayInterstitial(CBLocation location) {
		AddLog("shouldDisplayInterstitial @"+location+" : "+true);
		return true;
	}

	private void didDisplayInterstitial(CBLocation location) {
		AddLog("didDisplayInterstitial: "+location);
	}
	#endregion
	
	#region more apps
	private void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
		AddLog(string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
	}

	private void didDismissMoreApps(CBLocation location){
		AddLog(string.Format("didDismissMoreApps at location: {0}", location));
		
	}
	
	private void didCloseMoreApps(CBLocation location) {
		AddLog(string.Format("didCloseMoreApps at location: {0}", location));
	}
	
	private void didClickMoreApps(CBLocation location) {
		AddLog(string.Format("didClickMoreApps at location: {0}", location));
	}
	
	private void didCacheMoreApps(CBLocation location) {
		AddLog(string.Format("didCacheMoreApps at location: {0}", location));
	}
	
	private bool shouldDisplayMoreApps(CBLocation location) {
		AddLog(string.Format("shouldDisplayMoreApps at location: {0}: {1}", location, false));
		return false;
	}
	
	private void didDisplayMoreApps(CBLocation location) {
		AddLog("didDisplayMoreApps: "+location);
	}
	#endregion
	
	#region failure
	private void didFailToRecordClick(CBLocation location, CBClickError error) {
		AddLog(string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
	}
	#endregion
	
	#region rewarded video
	private void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		AddLog(string.Format("didFailToLoadRewardedVideo: {0} at location {1}",error, location));
	}

	private void didDismissRewardedVideo(CBLocation location){
		AddLog("didDismissRewardedVideo: "+location);
	}
	
	private void didCloseRewardedVideo(CBLocation location) {
		AddLog("didCloseRewardedVideo: "+location);
	}
	
	private void didClickRewardedVideo(CBLocation location) {
		AddLog("didClickRewardedVideo: "+location);
	}
	
	private void didCacheRewardedVideo(CBLocation location) {
		AddLog("didCacheRewardedVideo: "+location);
	}
	
	private bool shouldDisplayRewardedVideo(CBLocation location) {
		AddLog(String.Concat("shouldDisplayRewardedVideo @", location, " : ", false));
		return false;
	}
	
	/// <summary>
	/// The reward amount is only logged; no currency is credited here.
	/// </summary>
	private void didCompleteRewardedVideo(CBLocation location, int reward) {
		AddLog(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
	}
	
	private void didDisplayRewardedVideo(CBLocation location) {
		AddLog("didDisplayRewardedVideo: "+location);
	}
	#endregion
	
	#region InPlay
	private void didCacheInPlay(CBLocation location) {
		AddLog("didCacheInPlay called: "+location);
	}
	
	private void didFailToLoadInPlay(CBLocation location, CBImpressionError error) {
		AddLog(string.Format("didFailToLoadInPlay: {0} at location: {1}", error, location));
	}
	
	private void didPauseClickForConfirmation() {
		AddLog("didPauseClickForConfirmation called");
	}
	#endregion
	
	#region VideoDelegate
	private void willDisplayVideo(CBLocation location) {
		AddLog("willDisplayVideo: "+location);
	}
	#endregion
	public void ShowBanner ()
	{
	}
	public void HideBanner ()
	{
	}
	public bool ShowRewardVideo(int type)
	{
    return false;
	}
	/// <summary>
	/// Shows the interstitial at the default location, the same one Start caches, so a prepared ad
	/// can be used when available.
	/// </summary>
	public void ShowInterstitial (bool IsLauch)
	{
		Chartboost.showInterstitial(CBLocation.Default);
	}
	/// <summary>
	/// Same call as the more-games button component, at the default location.
	/// </summary>
	public void ShowMoreGames ()
	{
    Chartboost.showMoreApps (CBLocation.Default);
	}
	public void ShowOfferWall ()
	{
	}
	/// <summary>
	/// Every handler funnels through here, so the Chartboost: prefix marks all SDK events in the
	/// Unity console.
	/// </summary>
	private void AddLog (string text)
	{
		Debug.Log ("Chartboost:" + text);
	}
}
