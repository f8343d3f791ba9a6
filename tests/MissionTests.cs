/*
 * Drives missions, achievements and PlayerInfo through the World harness. Kill and save reports
 * advance progress, and completion pays rewards and announces itself in the UIMessage drop-down.
 * Skips draw replacement missions, and the missions panel shows its rows and pays them. Each test
 * starts from World.Reset and World.Missions. Persistence is checked by running xDataPrefs.SaveAll
 * and LoadAll, destroying the singleton and setting mIsDirty before Instance is read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using GC = GameController;
using MT = MissionType;
using AT = AchievementType;
using UO = UnityEngine.Object;

public class MissionTests
{
	/// <summary>
	/// A destroy only takes effect after a frame, so World.Frames runs before Instance is asked for
	/// again. The tests expect the fresh manager to hold what was saved.
	/// </summary>
	static MissionManager NewManager()
	{
		UO.Destroy(MissionManager.Instance.gameObject);
		World.Frames();
		MissionManager.mIsDirty = true;
		return MissionManager.Instance;
	}

	static AchievementModel A(AT t) => AchievementManager.Instance.Achievements.First(a => a.Type == t);
	static MissionModel M(MT t, GameMap map = GameMap.Map1) => MissionManager.Instance[map].First(m => m.Type == t);
	/// <summary>
	/// Null while the drop-down is hidden, so tests can assert that nothing was announced.
	/// </summary>
	static string Drop => UIMessage.Instance.DropDown.activeSelf ? UIMessage.Instance.DropLabel.text : null;
	static bool Logged(string s) => Host.Logs.Any(l => l.Contains(s));

	// The UI root; the missions panel (three rows, then the controller) sits under the missions screen and is hidden with it.
	static MissionUIController Screen()
	{
		World.UI(typeof(LoginUIState), typeof(MissionUIState), typeof(IAPUIState));
		var rows = new List<MissionUIItem>();
		var screen = UO.FindObjectOfType<MissionUIState>().gameObject;
		for(int i = 0; i < 3; i++)
			rows.Add(World.Add<MissionUIItem>(screen, r =>
			{
				// Each row gets a disabled scale tween on itself, on its hidden Complete object
				// and on a Stamp under it.
				r.tweener = Tween(r.gameObject);
				r.CompleteGameObject = World.Obj("Complete", r.gameObject, false);
				Tween(r.CompleteGameObject);
				Tween(World.Obj("Stamp", r.CompleteGameObject));
			}));
		var ui = World.Add<MissionUIController>(screen, c => c.Items = rows);
		World.Run(0.5f);
		return ui;
	}

	static TweenScale Tween(GameObject go)
	{
		var t = go.AddComponent<TweenScale>();
		t.enabled = false;
		// default is Vector3.zero, so a played tween moves its object away from scale one, which
		// the skip test observes.
		t.to = default;
		return t;
	}

	[Fact]
	public void KillsCompleteMissionsAndThePanelPaysThemOneAfterAnother()
	{
		World.Reset();
		World.Missions();
		var ui = Screen();
		// With "{0}" as every mission label, descriptions and the drop-down carry only numbers,
		// e.g. "10/10" and "10 lb-complete".
		foreach(var t in World.DefaultMissionTypes) Localization.dictionary["lb-missions-" + t] = "{0}";
		uint cash = GC.PlayerCash, dia = GC.PlayerDiamond;
		for(int i = 0; i < 10; i++) MissionManager.SimpleReportEnemyKills(GameMap.Map2, 1, false, "Zombie");
		Assert.Equal("10 lb-complete", Drop);
		UIController.Instance.ShowMissionsOnMap(GameMap.Map2);
		Assert.IsType<MissionUIState>(World.Current<UIState>());
		var done = ui.Items.Where(r => r.Model.IsCompleted).ToList();
		Assert.Equal(2, done.Count);
		Assert.Equal("10/10", done[0].DescriptionLabel.text);
		// Rows are paid one after another: at first only the first row shows its stamp, and the
		// second shows its stamp after 0.7 seconds. Skip stays hidden while a row is being paid.
		Assert.True(done[0].CompleteGameObject.activeSelf && !done[0].SkipButton.activeSelf && !done[1].CompleteGameObject.activeSelf);
		World.Run(0.7f);
		Assert.True(done[1].CompleteGameObject.activeSelf);
		World.Run(3f);
		// Both payouts together add 100 coins and 100 diamonds, and the rows then move to a next
		// step with a target of 20.
		Assert.Equal(cash + 100, GC.PlayerCash);
		Assert.Equal(dia + 100, GC.PlayerDiamond);
		Assert.All(done, r => Assert.Equal("0/20", r.DescriptionLabel.text));
		Assert.All(ui.Items, r => Assert.True(r.SkipButton.activeSelf));
	}

	[Fact]
	public void EachMapShowsThreeQueuedMissionsSkipPaysAndANewManagerRestoresThem()
	{
		World.Reset();
		var mm = World.Missions(Enum.GetValues<MT>());
		foreach(var map in Enum.GetValues<GameMap>())
			Assert.Equal(new[] { 3, 3 }, new[] { mm[map].Count, mm[map].Distinct().Count(m => m.Active && m.Map == map && m.Type != MT.FacebookSaveSpecifyFriend) });
		Assert.All(mm.MissionsDatabase.Where(m => m.Type == MT.FacebookSaveSpecifyFriend), m => Assert.False(m.Active));
		var shown = mm[GameMap.Map1];
		var first = shown.ToList();
		// With no cash, a skip fails, returns the same mission and leaves the list and its step
		// untouched.
		GC.PlusOrMinusPlayerCash(-(int)GC.PlayerCash);
		bool ok;
		Assert.Same(shown[1], MissionManager.Skip(shown[1], out ok));
		Assert.False(ok);
		Assert.Equal(first, shown);
		Assert.Equal(0, first[1].CurrentStep);
		GC.PlusOrMinusPlayerCash(1000);
		var drawn = new List<MissionModel>();
		for(int i = 0; i < 5; i++)
		{
			var old = shown[1];
			var m = MissionManager.Skip(old, out ok);
			// A paid skip deactivates the old mission, leaves its step at 1 and puts the new one
			// into the same slot.
			Assert.True(ok && m.Active && !old.Active && old.CurrentStep == 1);
			Assert.Same(m, shown[1]);
			drawn.Add(m);
		}
		// Five skips from 1000 leave 750, so each skip costs 50.
		Assert.Equal(750u, GC.PlayerCash);
		Assert.Equal(5, drawn.Except(first).Distinct().Count());
		// After five fresh draws, the next skip returns a mission already seen.
		Assert.Contains(MissionManager.Skip(shown[1], out ok), drawn.Append(first[1]));
		MissionManager.Report(GameMap.Map1, shown[0].Type, 4, shown[0].SpecifyName);
		// Ordering by type makes the comparison after save, load and a new manager ignore slot
		// order.
		var saved = shown.Select(m => (m.Type, m.Current, m.CurrentStep)).OrderBy(x => x.Type).ToList();
		xDataPrefs.SaveAll();
		xDataPrefs.LoadAll();
		Assert.Equal(saved, NewManager()[GameMap.Map1].Select(m => (m.Type, m.Current, m.CurrentStep)).OrderBy(x => x.Type));
	}

	[Fact]
	public void CompletePaysTheFinishedStepInItsCurrencyAndWrapsAfterTheLast()
	{
		World.Reset();
		World.Missions();
		uint cash = GC.PlayerCash, dia = GC.PlayerDiamond, exp = GC.PlayerExp;
		var coins = M(MT.KillAnyZombiesCountInAllGame);
		// At step 2 this coin mission pays 300 and wraps to step 0. The diamond mission pays 100
		// and moves to step 1, and the exp mission pays 100.
		coins.CurrentStep = 2;
		MissionManager.Complete(coins);
		MissionManager.Complete(M(MT.KillAnyZombiesCountInOneGame));
		MissionManager.Complete(M(MT.ProtectAnySurvivorsCountInAllGame));
		Assert.Equal(new uint[] { cash + 300, dia + 100, exp + 100 }, new[] { GC.PlayerCash, GC.PlayerDiamond, GC.PlayerExp });
		Assert.Equal(0, coins.CurrentStep);
		Assert.Equal(1, M(MT.KillAnyZombiesCountInOneGame).CurrentStep);
	}

	[Fact]
	public void ReportsAdvanceMatchingOpenMissionsAndAchievementsAndCompleteOnce()
	{
		World.Reset();
		World.Missions("Zombie", "Survivor", MT.KillSpecifyZombiesCountInOneGame, MT.HeadShotKillAnyZombiesCountInInAllGame, MT.ProtectSpecifySurvivorsCountInAllGame);
		MissionManager.SimpleReportEnemyKills(GameMap.Map1, 1, false, "Other");
		MissionManager.SimpleReportEnemyKills(GameMap.Map1, 2, true, "Zombie");
		MissionManager.SimpleReportSurvivorSaves(GameMap.Map1, 1, "Other");
		MissionManager.SimpleReportSurvivorSaves(GameMap.Map1, 1, "Survivor");
		MissionManager.Report(GameMap.Map1, MT.KillSpecifyZombiesCountInOneGame, 5, "Zombie");
		MissionManager.Report(GameMap.Map1, MT.KillSpecifyZombiesCountInOneGame, 5, "Other");
		Func<int[]> missions = () => new[] { M(MT.KillSpecifyZombiesCountInOneGame).Current, M(MT.HeadShotKillAnyZombiesCountInInAllGame).Current, M(MT.ProtectSpecifySurvivorsCountInAllGame).Current };
		Func<int[]> achievements = () => Enum.GetValues<AT>().Take(7).Select(t => A(t).Current).ToArray();
		// Traced: the specify one-game mission counts the 2 headshot Zombie kills plus the 5
		// reported for Zombie, giving 7. Reports for "Other" add nothing, the headshot mission
		// counts only the 2 headshots, and the survivor mission counts the single Survivor save.
		Assert.Equal(new[] { 7, 2, 1 }, missions());
		Assert.Equal(0, M(MT.HeadShotKillAnyZombiesCountInInAllGame, GameMap.Map2).Current);
		Assert.Equal(new[] { 3, 3, 2, 2, 2, 2, 1 }, achievements());
		// Only in-one-game counters return to zero: the specify one-game mission and the third
		// achievement.
		MissionManager.ResetInOneGameMission(GameMap.Map1);
		Assert.Equal(new[] { 0, 2, 1 }, missions());
		Assert.Equal(new[] { 0, 3, 0, 2, 2, 2, 1 }, achievements());
		Assert.Null(Drop);
		// The 2 earlier headshots plus 8 reach the target of 10 and announce completion.
		MissionManager.Report(GameMap.Map1, MT.HeadShotKillAnyZombiesCountInInAllGame, 8);
		Assert.True(M(MT.HeadShotKillAnyZombiesCountInInAllGame).IsCompleted);
		Assert.Equal("lb-missions-HeadShotKillAnyZombiesCountInInAllGame lb-complete", Drop);
		World.Run(2.1f);
		// After the drop-down has timed out, another headshot moves the one-game mission to 1. The
		// completed mission stays at 10, and nothing is announced again.
		MissionManager.SimpleReportEnemyKills(GameMap.Map1, 1, true, "Zombie");
		Assert.Equal(new[] { 1, 10, 1 }, missions());
		Assert.Null(Drop);
	}

	[Fact]
	public void FacebookMissionsArePerFriendSavedAndCompleteWhenTheFriendIsSaved()
	{
		World.Reset();
		World.Missions();
		Localization.dictionary["lb-missions-protectfriend"] = "Saved {0}";
		Func<List<FacebookMissionModel>> all = () => new[] { GameMap.Map1, GameMap.Map2, GameMap.Map3 }.SelectMany(MissionManager.GetGameMapFacebookMissions).ToList();
		Func<SerializableList<string>> ids = () => xDataPrefs.GetClassInstance<SerializableList<string>>("FacebookMissions");
		MissionManager.NewFacebookMission("f1", "Ann");
		// A second call with the same friend id adds nothing and leaves one mission with a Count
		// of 1.
		MissionManager.NewFacebookMission("f1", "Ann");
		Assert.Equal(1, Assert.Single(all()).Count);
		Assert.Null(MissionManager.GetGameMapFacebookMissions(GameMap.DailyMap));
		// The saved key list holds one entry built from the friend id and the name.
		Assert.Equal(new[] { "f1_%Face!A@Book%_Ann" }, ids());
		xDataPrefs.SaveAll();
		xDataPrefs.LoadAll();
		NewManager();
		Assert.Equal("Ann", Assert.Single(all()).FacebookName);
		// Reporting the friend as saved announces it with the name, then drops both the mission
		// and its saved key.
		MissionManager.ReportFacebookFriendSaved("f1");
		Assert.Equal("Saved Ann", Drop);
		Assert.Empty(all());
		Assert.Empty(ids());
	}

	[Fact]
	public void PanelRowsShowTheirMissionAndSkipAsksThenReplacesOrOffersTheStore()
	{
		World.Reset();
		var mm = World.Missions(World.DefaultMissionTypes.Append(MT.HeadShotKillAnyZombiesCountInInAllGame).ToArray());
		var ui = Screen();
		foreach(var t in Enum.GetValues<MT>()) Localization.dictionary["lb-missions-" + t] = t + " {0}";
		Localization.dictionary["lb-skipmissionsconfrom"] = "Skip for {0}?";
		MissionManager.SimpleReportEnemyKills(GameMap.Map3, 3, true);
		UIController.Instance.ShowMissionsOnMap(GameMap.Map3);
		Assert.Equal("Map3", ui.mapImage.spriteName);
		Assert.All(ui.Items, r =>
		{
			Assert.Equal(r.Model.Type + " " + r.Model.Current + "/10", r.DescriptionLabel.text);
			Assert.Equal("100", r.RewardLabel.text);
			Assert.True(r.SkipButton.activeSelf && !r.CompleteGameObject.activeSelf);
			// Only the icon matching the row's reward type is shown.
			Assert.Equal(new[] { MissionRewaryType.Coins, MissionRewaryType.Diamond, MissionRewaryType.Exp }.Select(x => x == r.Model.RewardType),
				new[] { r.coinsIcon, r.diamondsIcon, r.expIcon }.Select(w => w.gameObject.activeSelf));
		});
		var row = ui.Items[0];
		var old = row.Model;
		uint cash = GC.PlayerCash;
		// The skip first asks with its price of 50, and answering no keeps the row's mission.
		World.Tap(row.SkipButton);
		Assert.Equal("Skip for 50?", World.Message);
		World.Answer(false);
		Assert.Same(old, row.Model);
		World.Tap(row.SkipButton);
		World.Answer(true);
		Assert.NotSame(old, row.Model);
		// A confirmed skip puts the new mission into the row and into slot 0 of Map3's list, takes
		// 50 coins and starts the row's shrink tween.
		Assert.Same(row.Model, mm[GameMap.Map3][0]);
		Assert.Equal(cash - 50, GC.PlayerCash);
		Assert.NotEqual(Vector3.one, row.transform.localScale);
		World.Run(2.1f);
		// After 2.1 seconds the row shows the new mission from 0, and its scale is back to one.
		Assert.Equal(row.Model.Type + " 0/10", row.DescriptionLabel.text);
		Assert.Equal(Vector3.one, row.transform.localScale);
		GC.PlusOrMinusPlayerCash(-(int)GC.PlayerCash);
		World.Tap(ui.Items[1].SkipButton);
		World.Answer(true);
		// With no coins, the confirmed skip leads to a not-enough-coins prompt, and accepting that
		// prompt opens the store.
		Assert.Equal("msg-notenoughcoins", World.Message);
		World.Answer(true);
		Assert.IsType<IAPUIState>(World.Current<UIState>());
	}

	[Fact]
	public void AchievementsCompleteOnceRewardOnceAndAreSavedPerTypeAndName()
	{
		World.Reset();
		World.Missions();
		uint dia = GC.PlayerDiamond;
		AchievementManager.Report(AT.ItemUsedCountInAllGame, 4);
		// The specify-zombie achievement ignores "Other", so it stays at 0. ReportToValue sets the
		// value rather than keeping the highest, so 7 then 3 gives 3.
		AchievementManager.Report(AT.KillSpecifyZombiesCountInAllGame, 3, "Other");
		AchievementManager.ReportToValue(AT.GunsCount, 7);
		AchievementManager.ReportToValue(AT.GunsCount, 3);
		Assert.Equal(new[] { 4, 0, 3 }, new[] { A(AT.ItemUsedCountInAllGame).Current, A(AT.KillSpecifyZombiesCountInAllGame).Current, A(AT.GunsCount).Current });
		Assert.False(AchievementManager.Reward(A(AT.ItemUsedCountInAllGame)));
		AchievementManager.Report(AT.ItemUsedCountInAllGame, 6);
		// 4 plus 6 reach 10 and complete the achievement, and the extra 1 does not raise Current
		// past 10.
		AchievementManager.Report(AT.ItemUsedCountInAllGame, 1);
		Assert.Equal("lb-achievements-ItemUsedCountInAllGame lb-complete", Drop);
		// Progress goes to Social at 100 even when the player is not signed in, and that case is
		// only logged.
		Assert.True(Logged("Social.ReportProgress ach-ItemUsedCountInAllGame 100: not signed in"));
		// The reward is paid only once, as 5 diamonds.
		Assert.True(AchievementManager.Reward(A(AT.ItemUsedCountInAllGame)));
		Assert.False(AchievementManager.Reward(A(AT.ItemUsedCountInAllGame)));
		Assert.Equal(dia + 5, GC.PlayerDiamond);
		UO.Destroy(AchievementManager.Instance.gameObject);
		World.Frames();
		AchievementManager.mIsDirty = true;
		var a = A(AT.ItemUsedCountInAllGame);
		Assert.True(a.Current == 10 && a.IsCompleted && a.IsRewarded && A(AT.GunsCount).Current == 3);
		World.Tap(World.Add<AchievementButton>());
		Assert.True(Logged("Social.ShowAchievementsUI"));
	}

	[Fact]
	public void PlayerInfoKeepsTheBestScoreSavesCountsAndReportsThem()
	{
		World.Reset();
		World.Missions();
		var info = World.Add<PlayerInfo>();
		PlayerInfo.BestScores = 50;
		// BestScores keeps the higher value, so 30 after 50 neither replaces it nor is posted to
		// the leaderboard.
		PlayerInfo.BestScores = 30;
		PlayerInfo.ZombiesKilledInTotal += 12;
		PlayerInfo.PurchasedGuns = 10;
		Assert.True(A(AT.GunsCount).IsCompleted);
		Assert.True(Logged("YOUR_LEADERBOARD_ID_BEST_SCORES 50") && !Logged("YOUR_LEADERBOARD_ID_BEST_SCORES 30"));
		Assert.True(Logged("YOUR_LEADERBOARD_ID_ZOMBIES_KILLED 12") && Logged("YOUR_LEADERBOARD_ID_PURCHASED_GUNS 10"));
		UO.Destroy(info.gameObject);
		World.Frames();
		World.Add<PlayerInfo>();
		// A new PlayerInfo reads all three values back after the old one is destroyed.
		Assert.Equal(new[] { 50, 12, 10 }, new[] { PlayerInfo.BestScores, PlayerInfo.ZombiesKilledInTotal, PlayerInfo.PurchasedGuns });
	}
}
