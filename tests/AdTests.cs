/*
 * Checks the glue code of the ad and offer plugins. Each test resets the shared World, builds the
 * components it needs, and advances frames or simulated time. It then asserts on the lines
 * gathered in Host.Logs, on the player balances in GameController, and on which objects survive.
 * Tests capture a balance or clear Host.Logs before the step they measure, so earlier entries
 * don't count. A test that switches on a plugin's test hook switches it off again in a finally
 * block, so later tests see the default state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Batch;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// Counts log lines that contain s anywhere, not only exact matches, so a longer line that
	/// embeds s also counts.
	/// </summary>
	static int Count(string s) => Host.Logs.Count(l => l.Contains(s));

	[Fact]
	public void TheUISetsUpChartboostAndAsksForTheLaunchInterstitialAtTheDefaultLocation()
	{
		World.Reset();
		World.UI(typeof(LoginUIState));
		Assert.NotNull(Object.FindObjectOfType<Chartboost>());
		Assert.Contains("Chartboost.setAutoCacheAds True", Host.Logs);
		Assert.Contains("Chartboost.cacheInterstitial Default", Host.Logs);
		Assert.Contains("Chartboost.showInterstitial Default", Host.Logs);
		// The requested interstitial must end in the load-failure callback with
		// InternetUnavailable, so the launch flow is followed all the way to Chartboost's delegate
		// log.
		Assert.Contains("Chartboost:didFailToLoadInterstitial: InternetUnavailable at location Default", Host.Logs);
	}

	[Fact]
	public void ChartboostManagerStaysOneAndAsksChartboostAtTheDefaultLocation()
	{
		World.Reset();
		var cb = World.Add<ChartboostManager>();
		// The second manager gets a ChartBoostMoreGameButton beside it during setup. After one
		// frame that duplicate must be gone (Unity's overloaded == makes a destroyed component
		// equal null), while the first manager stays Instance.
		var dup = World.Add<ChartboostManager>(null, c => c.gameObject.AddComponent<ChartBoostMoreGameButton>());
		World.Frames(1);
		Assert.Same(cb, ChartboostManager.Instance);
		Assert.True(dup == null);
		// Clearing the log makes the counts below cover only the calls made from here on.
		Host.Logs.Clear();
		cb.ShowInterstitial(false);
		cb.ShowMoreGames();
		World.Tap(World.Add<ChartBoostMoreGameButton>());
		World.Frames(1);
		Assert.Equal(1, Count("Chartboost.showInterstitial Default"));
		// Two more-apps requests are expected: one from ShowMoreGames and one from tapping the
		// button, both at the Default location.
		Assert.Equal(2, Count("Chartboost.showMoreApps Default"));
		Assert.Contains("Chartboost:didFailToLoadMoreApps: InternetUnavailable at location: Default", Host.Logs);
		Assert.False(cb.ShowRewardVideo(0));
	}

	[Fact]
	public void AdColonyPlaysOnlyAvailableVideosPausingAudioAndPaysCoins()
	{
		World.Reset();
		// Configure must log the version, the store name flurry, the app id, and then the zone ids
		// followed by the V4VC ids in one bracketed list.
		World.Add<AdColonyInit>(null, a => { a.version = "1"; a.Android_appId = "app"; a.Android_zoneIds = new List<string> { "z" }; a.Android_v4vcIds = new List<string> { "v" }; });
		World.Frames(1);
		Assert.Contains("AdColony.Configure version:1,store:flurry app [z,v]", Host.Logs);
		var answers = new List<bool>();
		// With no video available, both show calls answer false through their callbacks before any
		// frame runs.
		AdColonyInit.ShowVideoAd(-1, answers.Add);
		AdColonyInit.ShowV4VC(-1, answers.Add);
		Assert.Equal(new[] { false, false }, answers);
		var music = World.Obj("Music").AddComponent<AudioSource>();
		music.clip = AudioClip.Create("m", 1, 1, 1, false);
		music.loop = true;
		music.Play();
		uint cash = GameController.PlayerCash;
		try
		{
			// Makes a reward video available that pays 25 Coins. The finally block turns it off
			// again, because the setting outlives this test.
			AdColony.SetVideoAvailableForTest(true, "Coins", 25);
			AdColonyInit.ShowV4VC(-1, answers.Add);
			// The music pauses as soon as the video starts. It resumes only after a frame, by
			// which point the 25 coins have been credited and the callback has answered true.
			Assert.False(music.isPlaying);
			World.Frames(1);
			Assert.True(music.isPlaying);
			Assert.Equal(cash + 25, GameController.PlayerCash);
			Assert.Equal(new[] { false, false, true }, answers);
		}
		finally { AdColony.SetVideoAvailableForTest(false); }
	}

	[Fact]
	public void SponsorPayStartsWithAndroidCredentialsAndPollsForCoinsAfterAResume()
	{
		World.Reset();
		World.Add<SponsorPayInit>(null, s => s.android = new[] { "app", "token" });
		World.Frames(1);
		Assert.Contains("SponsorPayPlugin.Start app " + SystemInfo.deviceUniqueIdentifier, Host.Logs);
		// A short resume and then a pause. The 3 s run while paused must not start any coin
		// polling.
		Host.SendApplicationPause(false);
		World.Run(0.5f);
		Host.SendApplicationPause(true);
		World.Run(3f);
		Assert.Equal(0, Count("SponsorPayPlugin.RequestNewCoins"));
		uint cash = GameController.PlayerCash;
		// 12.9 coins are earned, but cash rises by only 12, so the fractional part is dropped.
		SponsorPay.SponsorPayPlugin.EarnCoinsForTest(12.9);
		Host.SendApplicationPause(false);
		Host.Run(300f, 0.25f);
		// Substring(18) strips the 18-character "[SponsorPay][VCS] " prefix. The numbers left must
		// double from 1 to 64 over 300 s of host time in 0.25 s steps, matching seven coin
		// requests.
		Assert.Equal(new[] { "1", "2", "4", "8", "16", "32", "64" }, Host.Logs.Where(l => l.StartsWith("[SponsorPay][VCS] ")).Select(l => l.Substring(18)));
		Assert.Equal(7, Count("SponsorPayPlugin.RequestNewCoins"));
		Assert.Equal(cash + 12, GameController.PlayerCash);
		SponsorPayInit.ShowOfferWall();
		SponsorPayInit.ShowBrandEngage();
		World.Frames(1);
		Assert.Contains("SponsorPayPlugin.LaunchOfferWall CustomCurrencyName", Host.Logs);
		Assert.Contains("SponsorPayPlugin.RequestBrandEngageOffers CustomCurrencyName", Host.Logs);
		Assert.Contains("[SponsorPay][MBE]: No offers", Host.Logs);
	}

	[Fact]
	public void TBAPluginRestoresOnceAndBatchManagerRedeemsAppGratisOneCodeAtATime()
	{
		World.Reset();
		// A 30-character key, which the plugin must log as a valid dev-mode key.
		string key = new string('k', 30);
		TBASettings.DevMode = true;
		TBASettings.DevApiKey = key;
		// Makes the code appgratis yield an offer with the REMOVEADS feature and 50 DIAMOND. The
		// finally block unregisters it.
		BatchPlugin.AcceptCodeForTest("appgratis", new Offer { Reference = "APPGRATIS", Features = { new Feature { Reference = "REMOVEADS" } }, Resources = { new Batch.Resource { Reference = "DIAMOND", Quantity = 50 } } });
		try
		{
			uint diamonds = GameController.PlayerDiamond;
			// The first TBAPlugin carries a BatchManager. The second, on its own object, must lose
			// its TBAPlugin and never gain a BatchPlugin, while the first ends up with exactly one
			// BatchPlugin.
			var tba = World.Add<TBAPlugin>(null, t => t.gameObject.AddComponent<BatchManager>());
			var two = World.Add<TBAPlugin>().gameObject;
			World.Frames(3);
			Assert.Single(tba.GetComponents<BatchPlugin>());
			Assert.Null(two.GetComponent<TBAPlugin>());
			Assert.Null(two.GetComponent<BatchPlugin>());
			Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));
			Assert.Contains("[TBA][dev mode][valid key]", Host.Logs);
			Assert.Contains("BatchPlugin.StartPlugin " + key, Host.Logs);
			Assert.Contains("[TBA][AutoRestore] Success: 0", Host.Logs);
			Assert.Equal(1, PlayerPrefs.GetInt("TBAAutoRestore", 0));
			Assert.Contains("BatchPlugin.RedeemCode appgratis: accepted", Host.Logs);
			Assert.True(GameController.RemoveAds);
			Assert.Equal(diamonds + 50, GameController.PlayerDiamond);
			Assert.Equal("Congrats!\nYou've unlocked the ad-free version and 50 diamonds thanks to AppGratis!", World.Message);

			// After the first plugin is destroyed, a new one must report an empty feature list to
			// OnAutoRestore, while BatchPlugin.Restore has been logged only once in the whole
			// test.
			Object.Destroy(tba.gameObject);
			World.Frames(1);
			List<Feature> restored = null;
			TBAPlugin.OnAutoRestore = f => restored = f;
			World.Add<TBAPlugin>();
			Assert.Empty(restored);
			Assert.Equal(1, Count("BatchPlugin.Restore"));

			var answers = new List<string>();
			RedeemCodeSuccessHandler ok = (c, o) => answers.Add("ok " + c);
			RedeemCodeFailedHandler no = (c, r, i) => answers.Add("no " + c);
			// RedeemCode answers true when it starts a redemption and false while another one is
			// still pending. Two frames let each finish, so the callbacks arrive in order: x
			// fails, then appgratis succeeds.
			Assert.True(TBAPlugin.RedeemCode("x", ok, no));
			Assert.False(TBAPlugin.RedeemCode("appgratis", ok, no));
			World.Frames(2);
			Assert.True(TBAPlugin.RedeemCode("appgratis", ok, no));
			World.Frames(2);
			Assert.Equal(new[] { "no x", "ok appgratis" }, answers);
		}
		finally { BatchPlugin.AcceptCodeForTest("appgratis", null); TBASettings.DevApiKey = ""; }
	}

	[Fact]
	public void TBATestLogsEveryCallback()
	{
		World.Reset();
		var test = World.Add<TBAPlugin>(null, t => t.gameObject.AddComponent<TBATest>()).GetComponent<TBATest>();
		World.Frames(2);
		var offer = new Offer { Reference = "R" };
		TBAPlugin.OnRedeemAutomaticOffer(offer);
		TBAPlugin.OnRedeemURLCodeFound("c");
		TBAPlugin.OnRedeemURLSuccess("c", offer);
		TBAPlugin.OnRedeemURLFailed("c", FailReason.INVALID_CODE, new CodeErrorInfo());
		// log is a private field of TBATest, read through reflection to compare the whole callback
		// transcript.
		var log = typeof(TBATest).GetField("log", BindingFlags.NonPublic | BindingFlags.Instance);
		// An offer with only a Reference prints as R followed by three zero counts. The failed-URL
		// line ends with the error info text INVALID.
		Assert.Equal(">>> Starting <<<\nOnAutoRestore: 0\nOnRedeemAutomaticOffer: R|0|0|0\nOnRedeemURLCodeFound: c\nOnRedeemURLSuccess: c|R|0|0|0\nOnRedeemURLFailed: c|INVALID_CODE|INVALID\n", log.GetValue(test));
		// Host.PressGUIButton presses the OnGUI button with that caption. After three frames the
		// code-failure and restore-success lines must be appended to the transcript.
		Host.PressGUIButton("RedeemCode");
		Host.PressGUIButton("Restore");
		World.Frames(3);
		Assert.EndsWith("OnRedeemURLFailed: c|INVALID_CODE|INVALID\nOnRedeemCodeFailed: offersinglecode|INVALID_CODE|INVALID\nOnRestoreSuccess: 0\n", (string)log.GetValue(test));
	}

	[Fact]
	public void EachScreenShowsOrHidesTheBannerByItsShowAd()
	{
		World.Reset();
		var ad = World.Add<AdManager>();
		var ui = World.UI(typeof(LoginUIState), typeof(MainMenuUIState));
		Assert.True(ad.IsShowing);
		// Turning ShowAd off and re-entering MainMenu must hide the banner. Once RemoveAds is set,
		// even Login, which showed the banner before, must keep it hidden.
		ui.GetComponentInChildren<MainMenuUIState>().ShowAd = false;
		ui.StateMachine.changeState<MainMenuUIState>(true);
		Assert.False(ad.IsShowing);
		GameController.RemoveAds = true;
		ui.StateMachine.changeState<LoginUIState>(true);
		Assert.False(ad.IsShowing);
	}
}
