/*
 * Walks the UIController state machine across its screens while counting ad calls in Host's log.
 * The path covers login on start, the Escape quit prompt, main menu, map, missions, gun shop and
 * sale. Screens are found even while hidden, and buttons are wired the way the scene wires them.
 * NavUI builds the root inactive, so every state is attached before any component wakes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IAP;
using UnityEngine;
using Xunit;

public class NavigationTests
{
	/// <summary>
	/// Counts exact log lines for the Default interstitial, so each test can check how many were
	/// shown.
	/// </summary>
	static int Interstitials => Host.Logs.FindAll(l => l == "Chartboost.showInterstitial Default").Count;
	static UIState Now => World.Current<UIState>();
	/// <summary>
	/// true includes inactive children, so hidden screens can still be looked up.
	/// </summary>
	static T St<T>() where T : Component => UIController.Instance.GetComponentInChildren<T>(true);
	/// <summary>
	/// A missing file reads as empty, so checks for unsaved text hold before the first save.
	/// </summary>
	static string Dat(string n) { var p = World.DataPath + "/DAT/" + n + ".dat"; return File.Exists(p) ? File.ReadAllText(p) : ""; }

	// A button as the scene wires it: UIButton.onClick calling the screen's handler.
	static GameObject Btn(Component screen, EventDelegate.Callback f)
	{
		var b = World.Obj("Button", screen.gameObject).AddComponent<UIButton>();
		EventDelegate.Add(b.onClick, f);
		return b.gameObject;
	}

	[Fact]
	public void StartEntersLoginWithTheSavedNameAdsAndOnlyItsPanelShown()
	{
		World.Reset();
		GameController.PlayerName = "Bob";
		// The banner prefab carries an AdManager and is registered under Ad/Banner. Start must
		// create its own instance rather than use the prefab.
		var ad = Host.NewPrefab("Banner");
		ad.AddComponent<AdManager>();
		Host.RegisterResource("Ad/Banner", ad);
		var ui = World.NavUI(typeof(LoginUIState), typeof(MainMenuUIState));
		var login = World.Current<LoginUIState>();
		Assert.Equal("Bob", login.input.value);
		Assert.True(AdManager.instance != null && AdManager.instance.gameObject != ad);
		Assert.True(ui.batch.activeSelf);
		// Start shows exactly one interstitial.
		Assert.Equal(1, Interstitials);
		World.Run(0.5f);
		Assert.True(login.gameObject.activeSelf);
		Assert.False(St<MainMenuUIState>().gameObject.activeSelf);
		World.Tap(login.FBButton);
		Assert.Null(World.Message);
		Assert.Same(login, Now);
	}

	[Fact]
	public void EscapeAsksToQuitAfterAnInterstitialUnlessAdsAreRemoved()
	{
		World.Reset();
		World.UI(typeof(LoginUIState));
		// Set but not saved: the value must reach Nav.dat only once quitting is confirmed.
		xDataPrefs.Set("Nav", "k", "unsaved-77");
		Host.PressKey(KeyCode.Escape);
		World.Frames(1);
		Assert.Equal("msg-quit", World.Message);
		// The count of 2 includes the interstitial shown when the UI started.
		Assert.Equal(2, Interstitials);
		World.Answer(false);
		World.Frames(1);
		Assert.Null(World.Message);
		Assert.DoesNotContain("Application.Quit", Host.Logs);
		Assert.IsType<LoginUIState>(Now);
		Assert.DoesNotContain("unsaved-77", Dat("Nav"));
		Host.PressKey(KeyCode.Escape);
		World.Frames(1);
		World.Answer(true);
		Assert.Contains("Application.Quit", Host.Logs);
		Assert.Contains("unsaved-77", Dat("Nav"));

		World.Reset();
		// With RemoveAds set, the registered banner is never instantiated and no interstitial is
		// shown, yet the quit prompt still appears.
		GameController.RemoveAds = true;
		Host.RegisterResource("Ad/Banner", Host.NewPrefab("Banner").AddComponent<AdManager>());
		World.UI(typeof(LoginUIState));
		Host.PressKey(KeyCode.Escape);
		World.Frames(1);
		Assert.Equal("msg-quit", World.Message);
		Assert.Equal(0, Interstitials);
		Assert.True(AdManager.instance == null);

		World.Reset();
		// With no screens at all, Escape still prompts and no exception is logged.
		World.UI();
		Host.PressKey(KeyCode.Escape);
		World.Frames(1);
		Assert.Equal("msg-quit", World.Message);
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void MainMenuMutesOpensTheStoreOnTopAndGoesToTheMap()
	{
		World.Reset();
		var ui = World.UI(typeof(LoginUIState), typeof(MainMenuUIState), typeof(MapUIState), typeof(IAPUIState));
		var menu = St<MainMenuUIState>();
		var iap = St<IAPUIState>();
		EventDelegate.Add(menu.muteToggle.onChange, menu.OnMuteCheckBoxChanged);
		var store = Btn(menu, menu.OnStoreButtonClicked);
		var close = Btn(iap, iap.OnCloseButtonClicked);
		// Mute is set before entering the menu, so the toggle must pick it up. Tapping clears
		// Mute, and reloading xDataPrefs shows that the change was saved.
		AudioController.Mute = true;
		ui.StateMachine.changeState<MainMenuUIState>();
		Assert.True(menu.muteToggle.value);
		World.Tap(menu.muteToggle);
		xDataPrefs.Load();
		Assert.False(AudioController.Mute);

		// The store opens on top: the menu stays active and visible beneath it until close returns
		// to it.
		World.Tap(store);
		Assert.Same(iap, Now);
		Assert.True(menu.isActived);
		World.Run(0.5f);
		Assert.True(menu.gameObject.activeSelf && iap.gameObject.activeSelf);
		World.Tap(close);
		World.Run(0.5f);
		Assert.Same(menu, Now);
		Assert.False(iap.gameObject.activeSelf);

		World.Tap(menu.singlePlayerButton);
		World.Run(0.5f);
		Assert.IsType<MapUIState>(Now);
		Assert.False(menu.gameObject.activeSelf);
	}

	[Fact]
	public void MapResetsSalePacksOnceAndOpensMissionsOnTopThenTheGunShop()
	{
		World.Reset();
		// On the first entry to the map, NewPack 4 becomes 1 and EpicPack -1 stays. Setting 5
		// afterwards and coming back leaves 5, so the reset happens only once.
		SaleAddition.NewPack = 4;
		SaleAddition.EpicPack = -1;
		GameController.CurrentPlayingMap = GameMap.Map1;
		var ui = World.NavUI(typeof(LoginUIState), typeof(MainMenuUIState), typeof(MapUIState), typeof(MissionUIState), typeof(ChooseGunUIState));
		var map = St<MapUIState>();
		var missions = St<MissionUIState>();
		var back = Btn(map, map.OnBackButtonClicked);
		var go = Btn(missions, missions.OnContinueButtonClicked);
		ui.StateMachine.changeState<MapUIState>();
		Assert.Equal(1, SaleAddition.NewPack);
		Assert.Equal(-1, SaleAddition.EpicPack);
		SaleAddition.NewPack = 5;
		World.Tap(back);
		Assert.IsType<MainMenuUIState>(Now);
		World.Tap(St<MainMenuUIState>().singlePlayerButton);
		Assert.Same(map, Now);
		Assert.Equal(5, SaleAddition.NewPack);

		// A map button stores its map as the current one and opens missions on top of the map.
		var button = World.Add<MainMenuMapButton>(map.gameObject, b => b.ShoudLoadLevelName = GameMap.Map2);
		World.Tap(button);
		Assert.Equal(GameMap.Map2, GameController.CurrentPlayingMap);
		Assert.Same(missions, Now);
		Assert.True(map.isActived);
		World.Tap(missions.bg);
		Assert.Same(map, Now);
		Assert.False(missions.isActived);
		World.Tap(button);
		World.Tap(go);
		Assert.IsType<ChooseGunUIState>(Now);
		Assert.False(map.isActived || missions.isActived);
	}

	[Fact]
	public void SaleOpensOnlyOnceBillingIsReadyAndClosesBack()
	{
		World.Reset();
		var ui = World.UI(typeof(LoginUIState), typeof(SaleUIState));
		var sale = St<SaleUIState>();
		var close = Btn(sale, sale.OnCloseButtonClicked);
		// An IAPInitialize with no products keeps the sale from opening.
		var none = World.Add<IAPInitialize>(null, i => i.iapList = new List<IAPObject>());
		ui.ShowSaleUI();
		Assert.IsType<LoginUIState>(Now);
		UnityEngine.Object.Destroy(none.gameObject);
		World.Frames(1);
		// With the NewPack product listed, the sale opens only after some frames have run, and
		// close then returns to login.
		World.Add<IAPInitialize>(null, i => i.iapList = new List<IAPObject> { new IAPObject { SKU = IAPSKU.NewPack, RealStoreSku = "new_pack" } });
		ui.ShowSaleUI();
		Assert.IsType<LoginUIState>(Now);
		World.Frames(3);
		ui.ShowSaleUI();
		Assert.Same(sale, Now);
		World.Tap(close);
		Assert.IsType<LoginUIState>(Now);
	}
}

public static partial class World
{
	// World.UI's root with the batch object hidden until Start shows it, and the gun shop holding the lists, scroll view and sliders its scene gives it.
	public static UIController NavUI(params Type[] states)
	{
		Add<ChartboostManager>();
		// Created inactive so no component wakes before all states and their fields are in place.
		var root = Obj("UI Root", null, false);
		var ui = root.AddComponent<UIController>();
		Fill(ui);
		// Hidden here so the start test can see Start turn it on.
		ui.batch.SetActive(false);
		foreach(var s in states)
		{
			var c = (Component)Obj(s.Name, root).AddComponent(s);
			// The gun shop gets empty lists, a scroll view with a panel and grid, an upgrade
			// button with a label, and three sliders.
			if(c is ChooseGunUIState g)
			{
				g.guns = new List<GunModel>();
				g.items = new List<ItemModel>();
				g.tullets = new List<TulletModel>();
				var sv = Obj("Scroll", g.gameObject).AddComponent<UIScrollView>();
				sv.gameObject.AddComponent<UIPanel>();
				g.gunsGrid = Obj("gunsGrid", sv.gameObject).AddComponent<UIGrid>();
				g.UpgradeButton = Obj("UpgradeButton", g.gameObject);
				g.UpgradeButton.AddComponent<UIButton>();
				g.UpgradeButton.AddComponent<UILabel>();
				g.DamageSlider = GunSlider(g);
				g.AmmoSlider = GunSlider(g);
				g.ReloadDurationSlider = GunSlider(g);
			}
			Fill(c);
		}
		root.SetActive(true);
		Frames(2);
		return UIController.Instance;
	}

	/// <summary>
	/// Each slider's UISlider gets a new sprite as its background widget.
	/// </summary>
	static FPSGunSlider GunSlider(Component parent) =>
		Add<FPSGunSlider>(parent.gameObject, s => s.GetComponent<UISlider>().backgroundWidget = s.gameObject.AddComponent<UISprite>());
}
