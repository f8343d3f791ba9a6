using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// The tutorial overlay as a screen holds it: a faded widget with a hide button calling OnHideClicked.
	static ToturialBase Overlay(GameObject parent)
	{
		var go = World.Obj("Toturial", parent, false);
		go.AddComponent<UISprite>();
		var t = go.AddComponent<ToturialBase>();
		EventDelegate.Add(World.Obj("Hide", go).AddComponent<UIButton>().onClick, t.OnHideClicked);
		go.SetActive(true);
		return t;
	}

	static void Hide(ToturialBase t)
	{
		World.Tap(t.transform.Find("Hide"));
		World.Run(1f);
	}

	[Fact]
	public void TheHudShowsTheTutorialSlowingTimeUntilItsHideClick()
	{
		World.Reset();
		GameController.GamingItems = null;
		World.Obj("Player").AddComponent<FPSPlayerEventHandler>();
		World.Add<ChartboostManager>();
		var root = World.Obj("UI Root", null, false);
		World.Fill(root.AddComponent<UIController>());
		World.Add<LoginUIState>(root);
		var hud = World.Add<GamingUIState>(root, h =>
		{
			World.Fill(h);
			h.dragButton = h.ShootButton.AddComponent<UIDragSpringDelta>();
			World.Obj("Pulse", h.GatlingGunButton).AddComponent<TweenScale>();
			h.toturial = Overlay(h.gameObject);
		});
		root.SetActive(true);
		World.Frames(2);
		var t = hud.toturial;
		Assert.False(t.gameObject.activeSelf);
		UIController.Instance.StateMachine.changeState<GamingUIState>(true);
		World.Run(1f);
		Assert.True(t.gameObject.activeSelf);
		Assert.Equal(0.001f, Time.timeScale, 4);
		Hide(t);
		Assert.False(t.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(Host.Logs, l => l.Contains("Exception"));
	}

	[Fact]
	public void TheTutorialShowsOnlyWhileOnAndNotYetShownUntilResetAndEndTurnsItOffForGood()
	{
		World.Reset();
		var t = Overlay(null);
		Func<bool> ask = () => { t.Machine.changeState<ToturialShowState>(); World.Run(1f); return t.gameObject.activeSelf && Time.timeScale < 0.01f; };
		GameController.ShowToturial = false;
		Assert.False(ask());
		Assert.Equal(1f, Time.timeScale);
		GameController.ShowToturial = true;
		Assert.True(ask());
		Hide(t);
		Assert.False(ask());
		t.Reset = true;
		Assert.True(ask());
		t.EndToturial = true;
		Hide(t);
		xDataPrefs.ClearAll();
		xDataPrefs.LoadAll();
		Assert.False(GameController.ShowToturial);
		t.Reset = true;
		Assert.False(ask());
		Assert.False(t.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheGunShopAsksForTheTutorialAndStartingAGameResetsIt()
	{
		World.Reset();
		var shop = World.Shop();
		Assert.True(shop.toturial.gameObject.activeSelf);
		Assert.True(Time.timeScale < 0.01f);
		shop.toturial.OnHideClicked();
		shop.StartTheGame();
		Assert.True(shop.toturial.Reset);
		GameController.GameStarted = false;
	}

	[Fact]
	public void SettingsWidgetsShowAndSaveTheirSettings()
	{
		World.Reset();
		var tt = World.Add<ToturialToggle>(null, x => World.Obj("Toggle", x.gameObject).AddComponent<UIToggle>());
		World.Frames(1);
		var toggle = tt.GetComponentInChildren<UIToggle>();
		Assert.False(toggle.value);
		World.Tap(toggle);
		Assert.False(GameController.ShowToturial);
		tt.gameObject.SetActive(false);
		GameController.ShowToturial = true;
		tt.gameObject.SetActive(true);
		Assert.False(toggle.value);

		var slider = World.Add<AimAimSensitivitySlider>(null, x => x.gameObject.AddComponent<UISlider>()).GetComponent<UISlider>();
		slider.value = 0.8f;
		GameController.PlayerName = "Ann";
		var input = World.Add<PlayerWidget>().PlayerNameInput;
		World.Frames(1);
		Assert.Equal("Ann", input.value);
		input.value = "Bo";
		xDataPrefs.ClearAll();
		xDataPrefs.LoadAll();
		Assert.Equal(0.3f, GameController.AimSensitivity, 4);
		Assert.Equal("Bo", GameController.PlayerName);
		var named = World.Obj("Name", null, false);
		named.AddComponent<UIInput>();
		named.AddComponent<PlayerWidget>();
		named.SetActive(true);
		Assert.Equal("Bo", named.GetComponent<UIInput>().value);
		GameController.AimSensitivity = -0.3f;
		World.Frames(1);
		Assert.Equal(0.2f, slider.value, 4);
	}

	[Fact]
	public void PlayerInfoShowsAtOnceThenCountsUpWithSoundAndStepsLevels()
	{
		World.Reset();
		GameController.PlusPlayerExp(175);
		GameController.PlusOrMinusPlayerCash(1234 - (int)GameController.PlayerCash);
		GameController.PlusOrMinusPlayerDiamond(5 - (int)GameController.PlayerDiamond);
		var w = World.Add<PlayerInfoWidget>(null, x =>
		{
			x.cashChangeAudio = AudioClip.Create("cash", 88200, 1, 44100, false);
			World.Fill(x);
			foreach(var g in new[] { x.Cash, x.Diamond, x.ExpLabel }) g.AddComponent<UILabel>();
			x.Exp.AddComponent<UISlider>();
		});
		UILabel L(GameObject g) => g.GetComponent<UILabel>();
		var bar = w.Exp.GetComponent<UISlider>();
		Assert.Equal(("1,234", "5", "2", "175/250"), (L(w.Cash).text, L(w.Diamond).text, w.LevelLabel.text, L(w.ExpLabel).text));
		Assert.Equal(0.5f, bar.value, 3);
		GameController.PlusOrMinusPlayerCash(25);
		GameController.PlusOrMinusPlayerDiamond(1000);
		World.Run(1f);
		Assert.True(UnityEngine.Object.FindObjectOfType<AudioSource>().isPlaying);
		Assert.InRange(int.Parse(L(w.Cash).text.Replace(",", "")), 1240, 1254);
		World.Run(1.1f);
		Assert.Equal(("1,259", "1,005"), (L(w.Cash).text, L(w.Diamond).text));
		GameController.PlusPlayerExp(300);
		World.Run(1.5f);
		Assert.Equal("3", w.LevelLabel.text);
		Assert.EndsWith("/450", L(w.ExpLabel).text);
		World.Run(1f);
		Assert.Equal("4", w.LevelLabel.text);
		World.Run(1.2f);
		Assert.Equal(("4", "475/700"), (w.LevelLabel.text, L(w.ExpLabel).text));
		Assert.Equal(0.1f, bar.value, 3);
	}

	static UIUserImage Avatar()
	{
		var go = World.Obj("Avatar", null, false);
		World.Obj("Facebook", go).AddComponent<UITexture>().mainTexture = new Texture2D(8, 8);
		World.Obj("GameCenter", go).AddComponent<UITexture>();
		World.Obj("Default", go).AddComponent<UISprite>();
		var a = go.AddComponent<UIUserImage>();
		go.SetActive(true);
		return a;
	}

	[Fact]
	public void AClickMovesEveryAvatarToTheNextSourceWithAPicture()
	{
		World.Reset();
		PlayerDetails.ImageIdx = 1;
		var a = Avatar();
		var b = Avatar();
		string Shown(UIUserImage u) => string.Join(",", Array.FindAll(u.GetComponentsInChildren<UIWidget>(), x => x.enabled).Select(x => x.name));
		Assert.Equal(("Default", 1), (Shown(a), PlayerDetails.ImageIdx));
		World.Tap(a);
		Assert.Equal(("Default", 2), (Shown(b), PlayerDetails.ImageIdx));
		World.Tap(b);
		Assert.Equal(("Facebook", "Facebook", 0), (Shown(a), Shown(b), PlayerDetails.ImageIdx));
		World.Tap(a);
		Assert.Equal(("Default", "Default", 2), (Shown(a), Shown(b), PlayerDetails.ImageIdx));
	}

	[Fact]
	public void TheDailyMapButtonWaitsAndCountsDownWhileMapButtonsOpenTheirMissions()
	{
		World.Reset();
		World.Missions();
		World.UI(typeof(LoginUIState), typeof(MapUIState), typeof(MissionUIState));
		var map = UIController.Instance.StateMachine.changeState<MapUIState>().gameObject;
		MainMenuMapButton Button(GameMap m) => World.Add<MainMenuMapButton>(map, x =>
		{
			x.ShoudLoadLevelName = m;
			x.gameObject.AddComponent<UIButton>();
			World.Obj("Time", x.gameObject).AddComponent<UILabel>().gameObject.AddComponent<DailyRemainingTime>();
		});
		var daily = Button(GameMap.DailyMap);
		var label = daily.GetComponentInChildren<UILabel>();
		Assert.True(daily.GetComponent<UIButton>().isEnabled);
		Assert.False(label.enabled);
		DailyUtility.Played();
		Assert.False(DailyUtility.DailyAvliable());
		daily = Button(GameMap.DailyMap);
		label = daily.GetComponentInChildren<UILabel>();
		Assert.Equal("DailyMap", daily.name);
		Assert.False(daily.GetComponent<UIButton>().isEnabled);
		int Wait() { label.text = "x"; int n = 0; while(label.text == "x" && n < 99) { World.Frames(1); n++; } return n; }
		Wait();
		Assert.Equal(30, Wait());
		var left = TimeSpan.Parse(label.text);
		Assert.InRange((DailyUtility.DailyStartDateTimeUtc - DateTime.UtcNow - left).TotalSeconds, -2, 2);
		World.Tap(daily);
		Assert.IsType<MapUIState>(World.Current<UIState>());
		World.Tap(Button(GameMap.Map2));
		Assert.Equal(GameMap.Map2, GameController.CurrentPlayingMap);
		Assert.IsType<MissionUIState>(World.Current<UIState>());
	}

	[Fact]
	public void FriendMissionsOfTheMapShowUpToTwoIconsAndMoreFromThree()
	{
		World.Reset();
		World.Missions();
		var b = World.Add<MainMenuMapButton>(null, x => x.ShoudLoadLevelName = GameMap.Map1);
		var f = World.Add<UIFacebookMapMission>(b.gameObject, x =>
			x.facebookIcon = new[] { 0, 1, 2 }.Select(i => World.Obj("Icon", World.Obj("Item" + i, x.gameObject)).AddComponent<UITexture>()).ToArray());
		void Friend(string id, GameMap map)
		{
			MissionManager.NewFacebookMission(id, id);
			foreach(GameMap m in new[] { GameMap.Map1, GameMap.Map2, GameMap.Map3 })
				foreach(var fm in MissionManager.GetGameMapFacebookMissions(m)) if(fm.SpecifyName == id) fm.Map = map;
			f.gameObject.SetActive(false);
			f.gameObject.SetActive(true);
		}
		(int, bool) Shown() => (f.facebookIcon.Count(i => i.gameObject.activeInHierarchy), f.more.enabled);
		Friend("other", GameMap.Map2);
		Assert.Equal((0, false), Shown());
		for(int n = 1; n <= 3; n++)
		{
			Friend("id" + n, GameMap.Map1);
			Assert.Equal((Math.Min(n, 2), n >= 3), Shown());
		}
	}
}
