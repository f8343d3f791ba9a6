/*
 * Drives the main menu controller through a scene built by hand. Menu rebuilds the world with
 * panels named by digit prefixes, a background, an inactive IAP panel with a 0.3 s scale tween,
 * and an atlas registered as a resource behind an empty bundle file. P looks up a panel by name
 * under the controller. Button adds a component to a new inactive child and runs its setup before
 * activating it. Each test then advances frames or time and checks active flags and scale.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OldMenuTests
{
	// The old main menu scene: digit-named panels, a background, the IAP panel with its tween, the menu atlas; the bundle as a blank file.
	static MainMenuUIController Menu(bool gameStarted, out UIAtlas loaded)
	{
		// The static flags are assigned only after World.Reset, so each test starts from its own
		// values; GameStarted picks which start path the controller takes.
		World.Reset();
		GameController.GameStarted = gameStarted;
		LoadingManager.shouLoadNext = false;
		Host.StreamingAssetsPath = World.DataPath;
		// The bundle file holds no bytes, yet the controller's atlas replacement is expected to be
		// the component registered under this file name.
		File.WriteAllBytes(World.DataPath + "/MainAtlas.unity3d", new byte[0]);
		loaded = Host.NewPrefab("MainAtlas").AddComponent<UIAtlas>();
		Host.RegisterResource("MainAtlas.unity3d", loaded.gameObject);
		return World.Add<MainMenuUIController>(null, c => {
			foreach (var n in new[] { "1CreateUser", "2Menu", "4Missions", "Background" }) World.Obj(n, c.gameObject);
			// The 0.3 s duration sets the IAP test's timing: after close the scale is still below
			// one at 0.2 s, and the panel is off by 0.4 s.
			var iap = World.Obj("IAP", c.gameObject, false).AddComponent<TweenScale>();
			iap.from = Vector3.zero;
			iap.duration = 0.3f;
			c.IAPTweener = iap;
		}, "UI Root");
	}

	/// <summary>
	/// Gives null when no child of that name is left under the controller.
	/// </summary>
	static GameObject P(MainMenuUIController c, string name) => c.transform.Find(name)?.gameObject;

	static T Button<T>(GameObject panel, System.Action<T> init) where T : Component
	{
		// The object is created inactive so init can set fields such as Froms before the
		// component's Awake and OnEnable run on activation.
		var go = World.Obj(typeof(T).Name, panel, false);
		var b = go.AddComponent<T>();
		init(b);
		go.SetActive(true);
		return b;
	}

	[Fact]
	public void PanelOneDropsInAtStartAndASwitchButtonMovesToTheMenu()
	{
		var c = Menu(false, out _);
		GameObject create = P(c, "1CreateUser"), menu = P(c, "2Menu");
		var button = Button<MainMenuPanelSwitchButton>(create, b => b.Froms = new[] { MainMenuPanels.CreateUserUI });
		// Half a second after a start with no game played, 1CreateUser is shown at full scale and
		// the menu is still hidden.
		World.Run(0.5f);
		Assert.True(create.activeSelf);
		Assert.Equal(Vector3.one, create.transform.localScale);
		Assert.False(menu.activeSelf);
		World.Tap(button);
		World.Run(1f);
		Assert.False(create.activeSelf);
		Assert.True(menu.activeSelf);
		Assert.Equal(Vector3.one, menu.transform.localScale);
	}

	[Fact]
	public void AwakeHidesPanelsLoadsTheAtlasAndAfterAGameSwitchesToTheMenuAndDropsPanelOne()
	{
		// With GameStarted true, the atlas swap and shouLoadNext wait two frames; within a second
		// 1CreateUser is destroyed rather than hidden, and the menu is shown.
		var c = Menu(true, out var loaded);
		GameObject create = P(c, "1CreateUser"), menu = P(c, "2Menu"), missions = P(c, "4Missions");
		Assert.False(missions.activeSelf);
		Assert.True(P(c, "Background").activeSelf);
		Assert.False(LoadingManager.shouLoadNext);
		World.Frames(2);
		Assert.Same(loaded, c.mainMenuAtlas.replacement);
		Assert.True(LoadingManager.shouLoadNext);
		Assert.NotNull(create);
		World.Run(1f);
		// Unity's overloaded == reports a destroyed object as null, while Assert.Null would still
		// see the live managed reference.
		Assert.True(create == null);
		Assert.Null(P(c, "1CreateUser"));
		Assert.True(menu.activeSelf);
		Assert.Equal(Vector3.one, menu.transform.localScale);
		Assert.False(missions.activeSelf);
		// a destroyed panel is passed over
		c.SwitchPanels(MainMenuPanels.CreateUserUI, MainMenuPanels.Mission);
		Assert.False(missions.activeSelf);
		// Both the destroyed panel and the menu are listed as sources, so the switch to missions
		// still goes ahead when one source is gone.
		var button = Button<MainMenuPanelSwitchButton>(menu, b => {
			b.Froms = new[] { MainMenuPanels.CreateUserUI, MainMenuPanels.MenuUI };
			b.ToPanelName = MainMenuPanels.Mission;
		});
		World.Tap(button);
		World.Run(1f);
		Assert.False(menu.activeSelf);
		Assert.True(missions.activeSelf);

		// The private WWW is read by reflection before Destroy so the bundle stays reachable; one
		// frame after destruction, the replacement and the bundle's main asset are both expected
		// to be cleared.
		var www = (WWW)typeof(MainMenuUIController).GetField("mainUIAtlas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
		Object.Destroy(c.gameObject);
		World.Frames(1);
		Assert.Null(c.mainMenuAtlas.replacement);
		Assert.Null(www.assetBundle.mainAsset);
	}

	[Fact]
	public void PanelsShowHideAndSwitchWithCallbacksWhenDone()
	{
		var c = Menu(false, out _);
		GameObject create = P(c, "1CreateUser"), menu = P(c, "2Menu"), missions = P(c, "4Missions");
		World.Run(0.5f);
		c.ShowMissionsOnMap(GameMap.Map3);
		Assert.Equal(GameMap.Map3, GameController.CurrentPlayingMap);
		Assert.True(missions.activeSelf);
		World.Run(0.5f);
		Assert.Equal(Vector3.one, missions.transform.localScale);

		// done counts callbacks. The switch shows its target within 0.5 s but calls back only
		// after a full second. HidePanel keeps the panel active at 0.2 s and calls back by 0.5 s.
		int done = 0;
		c.SwitchPanels(new[] { MainMenuPanels.CreateUserUI, MainMenuPanels.Mission }, MainMenuPanels.MenuUI, () => done++);
		World.Run(0.5f);
		Assert.False(create.activeSelf);
		Assert.False(missions.activeSelf);
		Assert.True(menu.activeSelf);
		Assert.Equal(0, done);
		World.Run(0.5f);
		Assert.Equal(1, done);

		// This overload takes the source panel's GameObject instead of a panel enum.
		c.SwitchPanels(menu, MainMenuPanels.CreateUserUI, () => done++);
		World.Run(1f);
		Assert.False(menu.activeSelf);
		Assert.True(create.activeSelf);
		Assert.Equal(2, done);

		c.HidePanel(MainMenuPanels.CreateUserUI, () => done++);
		World.Run(0.2f);
		Assert.True(create.activeSelf);
		World.Run(0.3f);
		Assert.False(create.activeSelf);
		Assert.Equal(3, done);

		c.ShowMissionsOnMap(GameMap.DailyMap);
		World.Run(0.5f);
		World.Tap(Button<MainMenuPanelHideButton>(missions, b => { }));
		World.Run(0.5f);
		Assert.False(missions.activeSelf);
	}

	[Fact]
	public void IAPsShowWithTheTweenAndCloseDeactivatesWhenTheReverseEnds()
	{
		var c = Menu(false, out _);
		var iap = c.IAPTweener.gameObject;
		var close = Button<IAPCloseButton>(iap, b => { });
		World.Frames(2);
		// ShowIAPs activates the panel at once and tweens it to full scale; close plays the tween
		// in reverse and deactivates the panel only when it reaches zero.
		c.ShowIAPs(true);
		Assert.True(iap.activeSelf);
		World.Run(0.5f);
		Assert.True(iap.activeSelf);
		Assert.Equal(Vector3.one, iap.transform.localScale);
		World.Tap(close);
		World.Run(0.2f);
		Assert.True(iap.activeSelf);
		Assert.True(iap.transform.localScale.x < 1f);
		World.Run(0.2f);
		Assert.False(iap.activeSelf);
		Assert.Equal(Vector3.zero, iap.transform.localScale);
	}
}
