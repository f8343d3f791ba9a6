/*
 * Checks the end of a round through a full UI root. Round rebuilds the world with the revive,
 * game-over, map and sale states plus reviews, AdColony and Chartboost, then loads the map scene
 * and enters the gaming state. It stores the revive state, the game-over state, the result data
 * and the map scene in static fields that the helpers and tests share. Fall ends a round by
 * opening the revive screen. Tests then run simulated time through the countdown, the result
 * count-ups, payments, ads and the sale screen. Only Round resets those fields, so each test calls
 * it first.
 */
using System;
using System.Collections.Generic;
using IAP;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class GameOverTests
{
	/// <summary>
	/// The revive countdown in seconds, given to the ReviveNow button's TweenScale. Waits of Cd +
	/// 0.1 cover the whole countdown.
	/// </summary>
	const float Cd = 2;
	static ReviveUIState R;
	static GameOverUIState O;
	static GameOverResultData D;
	static MapScene M;
	static UIState Now => World.Current<UIState>();
	/// <summary>
	/// Counts only exact Default-location interstitial lines. Tests compare this count before and
	/// after game over to see whether an ad was shown.
	/// </summary>
	static int Interstitials => Host.Logs.FindAll(l => l == "Chartboost.showInterstitial Default").Count;
	/// <summary>
	/// The GamingItems entry whose stock a paid revive consumes.
	/// </summary>
	static ItemModel Xhp07 => GameController.GamingItems["Xhp07"];

	// The UI root (login, HUD, revive, game over, map, sale) as the UI scene holds it, with reviews and ads beside it; the map scene; the HUD current.
	// Result count-ups in pairs by group: kills and saves 0, friends and exp 1, coins and score 2, 0.5 s each.
	static void Round(int stock = 0, bool revived = true, GameMap map = GameMap.Map1)
	{
		World.Reset();
		World.Missions();
		// HasRevived set skips the free first revive. revived false leaves it unset so that the
		// first-revive path runs.
		if(revived) xDataPrefs.Set("HasRevived", true);
		GameController.CurrentPlayingMap = map;
		GameController.GamingItems = new Dictionary<string, ItemModel>();
		// Seven items Xhp01 to Xhp07, all with zero stock except Xhp07, which gets stock.
		for(int i = 1; i <= 7; i++) GameController.GamingItems["Xhp0" + i] = new ItemModel { ID = "Xhp0" + i, itemsStock = i == 7 ? stock : 0 };
		World.Obj("InitCoroutine").AddComponent<InitCoroutine>();
		World.Add<ReviewsView>(null, v => v.BundleIdentifier = "com.game");
		World.Add<AdColonyInit>(null, a => { a.Android_zoneIds = new List<string> { "z" }; a.Android_v4vcIds = new List<string> { "v" }; });
		World.Add<ChartboostManager>();
		var root = World.Obj("UI Root", null, false);
		// Fields are filled on the controller and, below, on every state including inactive ones,
		// before the root is activated, so Awake on activation sees them filled.
		World.Fill(root.AddComponent<UIController>());
		World.Obj("Login", root).AddComponent<LoginUIState>();
		World.MapHUD(root).gameObject.SetActive(true);
		R = World.Obj("Revive", root).AddComponent<ReviveUIState>();
		R.ReviveNowButton = World.Obj("ReviveNow", R.gameObject);
		R.ReviveNowButton.AddComponent<TweenScale>().duration = Cd;
		O = World.Obj("GameOver", root).AddComponent<GameOverUIState>();
		O.MissionsToggle = Toggle("Missions");
		O.InfoToggle = Toggle("Info");
		O.MissionUIPanelTweener = Tween<TweenScale>("MissionPanel");
		O.ResultUIPanelTweener = Tween<TweenScale>("ResultPanel");
		O.gameOverSequencedByGroupUITweeners = new List<UITweener>();
		D = O.resultData = Results(O.gameObject);
		World.Obj("Map", root).AddComponent<MapUIState>();
		World.Obj("Sale", root).AddComponent<SaleUIState>();
		foreach(var s in root.GetComponentsInChildren<UIState>(true)) World.Fill(s);
		root.SetActive(true);
		M = World.MapScene();
		// No video is available by default, so a free revive fails unless a test turns videos on.
		AdColony.SetVideoAvailableForTest(false);
		// Two frames let the states start before the switch to GamingUIState, and two more let
		// that switch settle.
		World.Frames(2);
		UIController.Instance.StateMachine.changeState<GamingUIState>();
		World.Frames(2);
	}

	/// <summary>
	/// Adds a disabled tweener so nothing plays until the code under test enables it. The parent
	/// defaults to O's object, so O must be set before a call without a parent.
	/// </summary>
	static T Tween<T>(string name, GameObject parent = null) where T : UITweener
	{
		var t = World.Obj(name, parent ?? O.gameObject).AddComponent<T>();
		t.enabled = false;
		return t;
	}

	static UIToggle Toggle(string name, GameObject parent = null) => Tween<TweenAlpha>(name, parent).gameObject.AddComponent<UIToggle>();

	static GameOverResultData Results(GameObject parent)
	{
		var d = World.Obj("Result", parent).AddComponent<GameOverResultData>();
		int n = 0;
		// The order in which GetFields returns the fields decides each tween's group, and also the
		// order of the Targets, Labels and Playing arrays below.
		foreach(var f in typeof(GameOverResultData).GetFields())
		{
			var t = Tween<TweenLong>(f.Name, d.gameObject);
			t.gameObject.AddComponent<UILabel>();
			t.tweenGroup = n++ / 2;
			t.duration = 0.5f;
			f.SetValue(d, t);
		}
		return d;
	}

	static long[] Targets => Array.ConvertAll(D.GetComponentsInChildren<TweenLong>(), t => t.to);
	static string[] Labels => Array.ConvertAll(D.GetComponentsInChildren<TweenLong>(), t => t.Label.text);
	static bool[] Playing => Array.ConvertAll(D.GetComponentsInChildren<TweenLong>(), t => t.enabled);

	static void Kills(int n)
	{
		// By the results checked below, each kill adds 5 coins, 3 exp and 7 score, and each call
		// also saves one survivor.
		for(int i = 0; i < n; i++) GamingManager.KilledTheZombie("Zombie", 5, 3, 7);
		GamingManager.SavedTheSurvivor("S");
	}

	// The base falls and the revive screen opens.
	static void Fall()
	{
		// 1000 damage must take the base down from its full health of 100 in one hit.
		M.Base.Damage(1000);
		World.Frames(1);
		Assert.Same(R, Now);
	}

	[Fact]
	public void TheBaseFallsTheReviveCountdownEndsAndGameOverShowsTheResultsAndPaysThem()
	{
		Round();
		var cash = GameController.PlayerCash;
		// An enemy spawned from the Humanoid pool and shot for 10 damage gives the round's only
		// kill, seen as the first label of 1.
		var e = PoolManager.Pools["Humanoid"].Spawn(M.EnemyPrefab.transform, new Vector3(0, 0, 20), Quaternion.identity).GetComponent<EnemyAIWithNavAgent>();
		World.Frames(1);
		e.PlayerCauseDamage(10);
		World.Run(1);
		Fall();
		// With no Xhp07 in stock the revive label reads x0. Letting the whole countdown pass opens
		// game over.
		Assert.Equal("x0", R.revivieNowCountLabel.text);
		World.Run(Cd + 0.1f);
		Assert.Same(O, Now);
		World.Run(2);
		Assert.Equal(new[] { "1", "0", "0", "3", "5", "7" }, Labels);
		// Once the count-ups finish, 5 coins are added to cash and PlayerExp reaches 3.
		Assert.Equal(cash + 5, GameController.PlayerCash);
		Assert.Equal(3u, GameController.PlayerExp);
	}

	[Fact]
	public void BeforeTheFirstReviveTheCountdownStopsHalfwayAndReviveNowIsFreeThenItTakesAnXhp07()
	{
		// Not yet revived and no stock, so the countdown tween pauses at half time and FirstRevive
		// appears. The revive screen then stays open until ReviveNow is tapped, which revives for
		// free.
		Round(0, false);
		Fall();
		var t = R.ReviveNowButton.GetComponent<UITweener>();
		Assert.True(t.enabled && !R.FirstRevive.activeSelf && R.revivieNowCountLabel.text == "x0");
		World.Run(Cd / 2 + 0.1f);
		Assert.True(!t.enabled && R.FirstRevive.activeSelf);
		World.Run(Cd);
		Assert.Same(R, Now);
		World.Tap(R.ReviveNowButton);
		Assert.IsType<GamingUIState>(Now);
		Assert.True(GamingManager.BaseBuildingHealth == 100 && !GamingManager.PlayerKillsGameOver);
		// After the free revive, a stock of 1 shows as x1 and the next revive consumes it. With 0
		// left, tapping ReviveNow does nothing and the countdown runs out into game over.
		Xhp07.ItemsStock = 1;
		World.Run(0.5f);
		Fall();
		Assert.Equal("x1", R.revivieNowCountLabel.text);
		World.Tap(R.ReviveNowButton);
		Assert.IsType<GamingUIState>(Now);
		Assert.Equal(0, Xhp07.ItemsStock);
		World.Run(0.5f);
		Fall();
		Assert.Equal("x0", R.revivieNowCountLabel.text);
		World.Tap(R.ReviveNowButton);
		Assert.Same(R, Now);
		World.Run(Cd + 0.1f);
		Assert.Same(O, Now);
	}

	[Fact]
	public void TheFreeVideoButtonRevivesOnlyWithAVideoElseTheCountdownGoesOn()
	{
		Round();
		Fall();
		// Tapping free revive with no video shows the Xhp07FreeFailed drop message and leaves the
		// countdown running, so the remaining half still ends in game over.
		World.Run(Cd / 2);
		World.Tap(R.ReviveFreeButton);
		Assert.Equal("Xhp07FreeFailed", UIMessage.Instance.DropLabel.text);
		Assert.Same(R, Now);
		World.Run(Cd / 2 + 0.1f);
		Assert.Same(O, Now);
		World.Tap(O.TryAgainButton);
		World.Run(0.5f);
		Fall();
		// With a video available, the tap revives after two frames. Availability is switched off
		// again straight after.
		AdColony.SetVideoAvailableForTest(true);
		World.Tap(R.ReviveFreeButton);
		World.Frames(2);
		AdColony.SetVideoAvailableForTest(false);
		Assert.IsType<GamingUIState>(Now);
		Assert.True(GamingManager.BaseBuildingHealth == 100 && !GamingManager.PlayerKillsGameOver);
	}

	[Fact]
	public void GameOverCountsSalePacksSetsResultsPlaysGroupsInTurnPaysThenShowsAdSaleAndTogglesAndRetries()
	{
		Round();
		// An invisible NewPack IAP entry makes IAPInitialize ready, so the sale logic can run at
		// game over.
		World.Add<IAPInitialize>(null, i => i.iapList = new List<IAPObject> { new IAPObject { SKU = IAPSKU.NewPack, RealStoreSku = "newpack", Invisible = true } });
		World.Frames(3);
		Assert.True(IAPInitialize.IsReady);
		// Game over must move P90 and EpicPack from 0 to 1 and NewPack from 1 to 2, one step each.
		SaleAddition.P90 = 0; SaleAddition.NewPack = 1; SaleAddition.EpicPack = 0;
		Kills(2);
		GamingManager.SavedTheFriend("F");
		var cash = GameController.PlayerCash;
		int ads = Interstitials;
		Fall();
		World.Run(Cd + 0.05f);
		Assert.Same(O, Now);
		Assert.Equal("RateThisGame", World.Message);
		Assert.Equal((1, 2, 1), (SaleAddition.P90, SaleAddition.NewPack, SaleAddition.EpicPack));
		Assert.True(O.TryAgainButton.activeSelf && O.InfoToggle.value && !O.MissionsToggle.value);
		// The targets come from two kills at 3/5/7 each plus one survivor and one friend: kills 2,
		// saves 1, friends 1, exp 6, coins 10, score 14.
		Assert.Equal(new long[] { 2, 1, 1, 6, 10, 14 }, Targets);
		Assert.Equal((14, 2), (PlayerInfo.BestScores, PlayerInfo.ZombiesKilledInTotal));
		// Tapping the missions toggle while the results play must not start the mission panel.
		// Groups then play in turn, 0.5 s each. Exp is credited when group 1 ends and coins when
		// group 2 ends, followed by exactly one interstitial and the sale screen.
		World.Tap(O.MissionsToggle);
		World.Run(0.2f);
		Assert.Equal(new[] { true, true, false, false, false, false }, Playing);
		Assert.False(O.MissionUIPanelTweener.enabled);
		World.Run(0.5f);
		Assert.Equal(new[] { false, false, true, true, false, false }, Playing);
		Assert.Equal(0u, GameController.PlayerExp);
		World.Run(0.5f);
		Assert.Equal((6u, cash), (GameController.PlayerExp, GameController.PlayerCash));
		Assert.Equal(ads, Interstitials);
		World.Run(0.5f);
		Assert.Equal(cash + 10, GameController.PlayerCash);
		Assert.Equal(ads + 1, Interstitials);
		Assert.IsType<SaleUIState>(Now);
		((SaleUIState)Now).OnCloseButtonClicked();
		Assert.Same(O, Now);
		// Closing the sale returns to game over. Two more toggle taps turn missions on again, and
		// this time they start the mission panel tween.
		World.Tap(O.MissionsToggle);
		World.Tap(O.MissionsToggle);
		Assert.True(O.MissionsToggle.value && O.MissionUIPanelTweener.enabled);
		World.Tap(O.TryAgainButton);
		Assert.IsType<GamingUIState>(Now);
		// Try again restarts the round with kills, score and base health reset.
		Assert.Equal((0, 0, 100), (GamingManager.KilledZombiesCount, GamingManager.Score, GamingManager.BaseBuildingHealth));
	}

	[Fact]
	public void OnTheDailyMapThereIsNoRetryAndContinueResetsTheOneGameMissionsAndLeavesForTheMap()
	{
		// The daily map with RemoveAds set and both packs at -1. Game over must hide try again,
		// show no interstitial, keep the packs at -1 and raise NewPackTick to 1. Continue then
		// resets the one-game kill mission and loads EmptyScene on the way to the map.
		Round(map: GameMap.DailyMap);
		GameController.RemoveAds = true;
		SaleAddition.NewPack = -1; SaleAddition.EpicPack = -1;
		var m = MissionManager.Instance[GameMap.DailyMap].Find(x => x.Type == MissionType.KillAnyZombiesCountInOneGame);
		m.Current = 3;
		int ads = Interstitials;
		Fall();
		World.Run(Cd + 2);
		Assert.Same(O, Now);
		Assert.False(O.TryAgainButton.activeSelf);
		Assert.Equal((-1, 1, -1), (SaleAddition.NewPack, SaleAddition.NewPackTick, SaleAddition.EpicPack));
		Assert.Equal(ads, Interstitials);
		World.Tap(O.ContinueButton);
		Assert.IsType<MapUIState>(Now);
		Assert.Equal(0, m.Current);
		Assert.Contains(("EmptyScene", false), Host.LoadedScenes);
	}

	[Fact]
	public void TheOlderPanelPlaysItsGroupsInOrderRevivesWithAnXhp07AndRetriesOrContinues()
	{
		// Round(1) puts one Xhp07 in stock for the revive of the older GameOverUIManager.
		Round(1);
		var g = World.Obj("GameOverUIManager", null, false).AddComponent<GameOverUIManager>();
		var go = (g.GameOverUIPanel = World.Obj("GameOverUIPanel", g.gameObject, false));
		g.MissionsToggle = Toggle("Missions", go);
		g.InfoToggle = Toggle("Info", go);
		g.MissionUIPanelTweener = Tween<TweenScale>("MissionPanel", go);
		g.ResultUIPanelTweener = Tween<TweenScale>("ResultPanel", go);
		g.gameOverSequencedByGroupUITweeners = new List<UITweener>();
		D = g.resultData = Results(go);
		g.ReviveNowButton = World.Obj("ReviveNow", go);
		g.ReviveNowButton.AddComponent<UILabel>();
		g.ReviveNowButton.AddComponent<TweenScale>().duration = 0.5f;
		g.GameUIPanel = World.Obj("GameUIPanel", g.gameObject);
		g.GameUIPanel.AddComponent<UIPanel>();
		// Makes UI/PlayerInfo available as a resource before the manager is activated.
		Host.RegisterResource("UI/PlayerInfo", Host.NewPrefab("PlayerInfo"));
		World.Fill(g);
		g.gameObject.SetActive(true);
		World.Frames(1);
		Kills(1);
		g.Show();
		World.Frames(1);
		Assert.Equal(new[] { true, true, false, false, false, false }, Playing);
		// Group 0 plays first and group 1 takes over once its 0.5 s are up.
		World.Run(0.55f);
		Assert.Equal(new[] { false, false, true, true, false, false }, Playing);
		World.Run(1.5f);
		Assert.Equal(new[] { "1", "1", "0", "3", "5", "7" }, Labels);
		Assert.Equal(3u, GameController.PlayerExp);
		Fall();
		// The revive uses the only Xhp07, so the label then reads Xhp07 X0.
		World.Tap(g.ReviveNowButton);
		Assert.Equal("Xhp07 X0", g.ReviveNowButton.GetComponent<UILabel>().text);
		Assert.True(GamingManager.BaseBuildingHealth == 100 && !GamingManager.PlayerKillsGameOver);
		World.Tap(g.TryAgainButton);
		Assert.Equal(0, GamingManager.KilledZombiesCount);
		World.Tap(g.ContinueButton);
		Assert.Equal("EmptyScene", LoadingManager.loadingSceneName);
		Assert.Contains(("Loading", false), Host.LoadedScenes);
	}

	[Fact]
	public void ReviewsPromptsOnTheThirdThenEveryOtherRunUntilRatedAndWaitsDaysWhenPutOff()
	{
		World.Reset();
		// With Min 3 and Count 2, the prompt first comes on the third run and again two runs
		// later. Answering No at run 5 puts it off, so run 7 stays silent.
		World.Add<ReviewsView>(null, r => { r.BundleIdentifier = "com.game"; r.Min = 3; r.Count = 2; });
		var asked = new List<int>();
		for(int i = 1; i <= 7; i++)
		{
			Reviews.Run();
			if(World.Message == null) continue;
			asked.Add(i);
			World.Tap(asked.Count == 1 ? UIMessage.Instance.CloseButton : UIMessage.Instance.NoButton);
		}
		Assert.Equal(new[] { 3, 5 }, asked);
		// Backdating the stored time by a day ends the wait. Saying yes opens the Play Store page
		// for the bundle id, then thanks the player. The callback runs once, after the thanks is
		// answered, and later runs prompt no more.
		xDataPrefs.Set("Reviews", "time", DateTime.Now.AddDays(-1).ToString());
		int done = 0;
		Reviews.Run(() => done++);
		World.Answer(true);
		Assert.Contains("Application.OpenURL: http://play.google.com/store/apps/details?id=com.game", Host.Logs);
		Assert.Equal("ThanksForRate", World.Message);
		World.Answer(true);
		Assert.Equal(1, done);
		for(int i = 0; i < 5; i++) Reviews.Run();
		Assert.Null(World.Message);
		World.Reset();
		// With OneOff, closing the first prompt is enough to stop every later prompt.
		World.Add<ReviewsView>(null, r => { r.BundleIdentifier = "com.game"; r.OneOff = true; });
		Reviews.Run();
		World.Tap(UIMessage.Instance.CloseButton);
		for(int i = 0; i < 5; i++) Reviews.Run();
		Assert.Null(World.Message);
	}
}
