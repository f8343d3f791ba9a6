/*
 * Plays rounds from the player's side. Round rebuilds the world with missions, guns, seven item
 * stocks, an ad manager and a UI root, adds the map scene, runs an optional init hook, and only
 * then enters GamingUIState. The helpers spawn enemies from the Humanoid pool and hold the HUD
 * shoot button down for a set number of frames. They also tap HUD buttons found by reflecting on
 * GamingUIState fields ending in Button, and read those buttons' labels. Tests check player state,
 * game counters and HUD widgets after set stretches of time.
 */
using System;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Style = UITweener.Style;

public class PlayerTests
{
	/// <summary>
	/// Hud and M are static and reassigned by every Round, so each test must call Round before
	/// using them.
	/// </summary>
	static GamingUIState Hud;
	static MapScene M;
	static FPSPlayerEventHandler P => GamingManager.Player;
	static void Run(float s) => World.Run(s);
	static void F(int n = 1) => World.Frames(n);

	/// <summary>
	/// Guns default to 600 shots a minute, three rounds and a one-second reload; Scope1 and Scope2
	/// are the magnifications that the scope button steps through.
	/// </summary>
	static GunModelGaming Gun(string id, float damage, string s1 = null, string s2 = null, int rate = 600, int ammo = 3) =>
		new GunModelGaming { ID = id, CurrentDamage = damage, CurrentMaxAmmo = ammo, CurrentReloadDuration = 1, FrequencyPerMin = rate, Range = 100, Scope1 = s1, Scope2 = s2 };

	// UI root (login, HUD, pause, map), the map scene plus init, then the HUD made current as StartTheGame does.
	static void Round(Action init = null, params GunModelGaming[] guns)
	{
		World.Reset();
		World.Missions();
		// The default loadout is a rifle, a sniper with X4 and X8 scopes, and an empty third slot;
		// ChangeToNextWeapon cycles between the first two.
		GameController.GunsUsing = guns.Length > 0 ? guns : new[] { Gun("Rifle", 10), Gun("Sniper", 10, "X4", "X8"), null };
		GameController.GamingItems = new();
		// Items Xhp01 to Xhp07 each start with one in stock, so every item button works once
		// unless a test raises the stock.
		for(int i = 1; i <= 7; i++) GameController.GamingItems["Xhp0" + i] = new ItemModel { ID = "Xhp0" + i, itemsStock = 1 };
		World.Add<ChartboostManager>();
		// The root starts inactive, so every state is attached and filled before any of them wakes
		// when the root is activated.
		var root = World.Obj("UI Root", null, false);
		World.Fill(root.AddComponent<UIController>());
		foreach(var t in new[] { typeof(LoginUIState), typeof(PauseUIState), typeof(MapUIState) }) World.Fill(World.Obj(t.Name, root).AddComponent(t));
		Hud = World.MapHUD(root);
		Hud.StartZoomAudio = AudioClip.Create("zoom", 9, 1, 9, false);
		Hud.gameObject.SetActive(true);
		root.SetActive(true);
		M = World.MapScene();
		M.Camera.transform.localPosition = Vector3.zero;
		// init runs after the map scene exists, so a hook can add objects under its camera or
		// rename its weapons, and before the frames that start the scene.
		init?.Invoke();
		F(2);
		// Two frames let the scene start before the gaming state is entered, and two more let the
		// HUD pick up the player.
		UIController.Instance.StateMachine.changeState<GamingUIState>();
		F(2);
	}

	static EnemyAIWithNavAgent Enemy(float x, float z) =>
		PoolManager.Pools["Humanoid"].Spawn(M.EnemyPrefab.transform, new Vector3(x, 0, z), Quaternion.identity).GetComponent<EnemyAIWithNavAgent>();

	/// <summary>
	/// Counts interstitial requests written to the host log; the pause test uses it to check that
	/// ads are asked for only while RemoveAds is off.
	/// </summary>
	static int Ads => Host.Logs.FindAll(l => l == "Chartboost.showInterstitial Default").Count;

	/// <summary>
	/// Holds the shoot button down for the given number of frames, so the gun's rate decides how
	/// many shots fall in that span.
	/// </summary>
	static void Shoot(int frames = 1)
	{
		UICamera.Notify(Hud.ShootButton, "OnPress", true);
		F(frames);
		UICamera.Notify(Hud.ShootButton, "OnPress", false);
	}

	/// <summary>
	/// The name passed in must match a public GameObject field on GamingUIState once Button is
	/// appended, for example Reload for ReloadButton.
	/// </summary>
	static GameObject B(string button) => (GameObject)typeof(GamingUIState).GetField(button + "Button").GetValue(Hud);
	static void Tap(string button) => World.Tap(B(button));
	static string Label(string button) => B(button).GetComponentInChildren<UILabel>().text;
	static string Icon => Hud.ChangeToNextWeaponButton.GetComponent<UISprite>().spriteName;
	/// <summary>
	/// Whether the scene weapon of that name is active, which is how the tests see which gun is
	/// out.
	/// </summary>
	static bool Out(string weapon) => M.Weapons.Find(w => w.name == weapon).gameObject.activeSelf;

	[Fact]
	public void ShootingAnEnemyInFrontDealsTheGunsDamageAndCountsTheKill()
	{
		Round();
		// An enemy 5 units straight ahead of the camera at the origin is in the line of fire; one
		// 10-damage shot kills it, and the kill label reads 1.
		var e = Enemy(0, 5);
		F();
		Shoot();
		Run(1);
		Assert.Equal((false, 1, "1"), (e.isAlive, GamingManager.KilledZombiesCount, Hud.KilledZombiesLabel.text));
	}

	[Fact]
	public void HudButtonsDriveThePlayersWeapons()
	{
		Round();
		Shoot();
		F();
		// One shot takes the three-round magazine to 2, and the one-second reload brings it back
		// to 3 by 1.1 s.
		Assert.Equal("2", Label("Reload"));
		Tap("Reload");
		Assert.True(P.Reload.Active);
		Run(1.1f);
		Assert.Equal("3", Label("Reload"));
		Tap("Zoom");
		// Zooming plays the clip that Round gave to StartZoomAudio.
		Assert.True(P.Zoom.Active && Array.Exists(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying));
		Tap("Zoom");
		Assert.False(P.Zoom.Active);
		Tap("ChangeToNextWeapon");
		F();
		// The sniper shows the gun2 icon and its first scope, X4, and swaps the crosshair for the
		// scope overlay; the magnification button then steps to X8.
		Assert.Equal(("gun2", "X4"), (Icon, Hud.ScopeMagnificationLabel.text));
		Assert.True(Out("Sniper") && !Out("Rifle") && Hud.SniperScope.activeSelf && Hud.ScopeMagnificationButton.activeSelf && !Hud.Crosshair.activeSelf);
		Tap("ScopeMagnification");
		Assert.Equal("X8", Hud.ScopeMagnificationLabel.text);
		Tap("ChangeToNextWeapon");
		F();
		Assert.Equal("gun1", Icon);
		Assert.True(Out("Rifle") && !Hud.SniperScope.activeSelf && Hud.Crosshair.activeSelf);
	}

	[Fact]
	public void ShotsFollowRateAndDamageHeadshotsShowAMessage()
	{
		// One 4-damage rifle at 60 shots a minute with 30 rounds: 75 held frames fire three shots,
		// 30 to 27, and those three hits kill the enemy.
		Round(null, Gun("Rifle", 4, rate: 60, ammo: 30));
		var e = Enemy(0, 5);
		Shoot(75);
		F();
		Assert.Equal((27, false, 1), (P.CurrentWeaponAmmoCount.Get(), e.isAlive, GamingManager.KilledZombiesCount));
		Run(1);
		// Pitch -4 puts the shot on the head of a fresh enemy 5 units away; that hit shows the
		// localized headshot text, but 4 damage leaves the enemy alive.
		M.Camera.Pitch = -4;
		Localization.dictionary["msg-headshot"] = "Headshot!";
		e = Enemy(0, 5);
		F();
		Shoot();
		F();
		Assert.Equal((true, "Headshot!"), (e.isAlive, Hud.GameMessageLabel.text));
	}

	[Fact]
	public void CameraDragIsScaledBySensitivityWithinLimits()
	{
		Round();
		GameController.AimSensitivity = 0.5f;
		M.Camera.RotationYawLimit = new Vector2(-6, 6);
		// Traced: 0.4 × 0.5 sensitivity is 0.2, and Yaw becomes 2, so drag maps at ten times the
		// scaled value; 0.2 in y gives Pitch -1.
		UICamera.Notify(Hud.dragButton.gameObject, "OnDrag", new Vector2(0.4f, 0.2f));
		F(2);
		Assert.Equal((2f, -1f), (M.Camera.Yaw, M.Camera.Pitch));
		// A drag of 10 would give a yaw of 50, so Yaw stops at the limit of 6.
		UICamera.Notify(Hud.dragButton.gameObject, "OnDrag", new Vector2(10, 0));
		F(2);
		Assert.Equal(6, M.Camera.Yaw);
	}

	[Fact]
	public void ItemsWorkOnlyWithStockAndShowTheNewStock()
	{
		Round();
		// The base health is set very high so the enemy reaching it cannot end the round during
		// the long runs below.
		GamingManager.BaseBuildingHealth = 1 << 20;
		GameController.GamingItems["Xhp01"].itemsStock = 2;
		var a = Enemy(0, 5);
		F(2);
		// With two in stock, the first tap freezes the enemy and the label shows 1. A second tap
		// 10 s later uses the last one, and the enemy is still frozen 10 s after that.
		Tap("TimeFreezing");
		Assert.Equal(("1", EnemyAIState.Freezing), (Label("TimeFreezing"), a.AIState));
		Run(10);
		Tap("TimeFreezing");
		Run(10);
		Assert.Equal(("0", EnemyAIState.Freezing), (Label("TimeFreezing"), a.AIState));
		// Six seconds later the freeze has lapsed, and a tap with no stock left does not bring it
		// back.
		Run(6);
		Tap("TimeFreezing");
		Assert.NotEqual(EnemyAIState.Freezing, a.AIState);
		// C4 kills the enemy and uses its one stock; a second tap with none left leaves a new
		// enemy alive.
		Tap("C4");
		Assert.Equal(("0", false), (Label("C4"), a.isAlive));
		a = Enemy(0, 5);
		F();
		Tap("C4");
		Assert.True(a.isAlive);
		// The gatling gun replaces the rifle and uses its stock. Switching weapons is ignored
		// while it is out, and it is put away about 20 s after it was taken.
		Tap("GatlingGun");
		F();
		Assert.True(Out("4GatlingGun") && !Out("Rifle") && Label("GatlingGun") == "0");
		Tap("ChangeToNextWeapon");
		Run(19);
		Assert.True(Out("4GatlingGun"));
		Run(1.1f);
		Assert.True(!Out("4GatlingGun") && Out("Rifle"));
		// During super clip, 40 frames of fire leave the magazine full; 20 s later it has ended,
		// and a shot uses a round again.
		Tap("SuperClip");
		Shoot(40);
		Assert.Equal((3, "0"), (P.CurrentWeaponAmmoCount.Get(), Label("SuperClip")));
		Run(20);
		Shoot();
		F();
		Assert.Equal(2, P.CurrentWeaponAmmoCount.Get());
		int waves = GamingManager.Waves;
		Tap("SkipWaves");
		Assert.Equal((waves + 1, "0"), (GamingManager.Waves, Label("SkipWaves")));
		var dc = GameController.GamingItems["Xhp06"];
		Tap("DoubleCoins");
		dc.itemsStock = 1;
		Tap("DoubleCoins");
		Assert.Equal((true, 1), (GamingManager.isDoubleCoins, dc.ItemsStock));
	}

	[Fact]
	public void MessagesQueueWarningsFollowAreasCrowdsPulse()
	{
		Round();
		// b is sent twice but shows once. a shows first and b follows after about 3 s; c, sent
		// later, takes over after the first b's 3 s, so the repeated b never appears.
		foreach(var m in "a b b".Split(' ')) P.ShowGameMessage.Send(m);
		Assert.Equal("a", Hud.GameMessageLabel.text);
		Run(3.1f);
		Assert.Equal("b", Hud.GameMessageLabel.text);
		P.ShowGameMessage.Send("c");
		Run(3);
		Assert.Equal("c", Hud.GameMessageLabel.text);
		// A trigger sphere of radius 3 with WaringArea at the origin, entered by an enemy one unit
		// away, sets the left warning looping while the right plays once; killing all enemies with
		// C4 stops the loop.
		var c = World.Obj("Area").AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 3;
		c.gameObject.AddComponent<WaringArea>();
		Enemy(0, 1);
		F(2);
		Assert.Equal((Style.Loop, Style.Once), (Hud.warningLeft.Tweener.style, Hud.warningRight.Tweener.style));
		GamingManager.C4DamageAll();
		F(2);
		Assert.Equal(Style.Once, Hud.warningLeft.Tweener.style);
		// With 23 characters on the map, exactly one of the C4 and gatling buttons pulses in
		// ping-pong; at 3 characters, both stop within 5.1 s.
		GamingManager.CharactorsCount = 23;
		var pulses = new[] { B("C4").GetComponent<TweenScale>(), B("GatlingGun").GetComponent<TweenScale>() };
		Assert.Single(pulses, t => t.enabled && t.style == Style.PingPong);
		GamingManager.CharactorsCount = 3;
		Run(5.1f);
		Assert.DoesNotContain(pulses, t => t.style == Style.PingPong);
	}

	[Fact]
	public void PauseStopsTimeUntilResumeRestartOrMenu()
	{
		Round();
		int ads = Ads;
		// An application pause opens the pause state, sets the time scale to 0 and asks for one
		// interstitial; with RemoveAds set, a later pause asks for none.
		Host.SendApplicationPause(true);
		var pause = World.Current<PauseUIState>();
		Assert.Equal((0f, ads + 1), (Time.timeScale, Ads));
		World.Tap(pause.resumeButton);
		Assert.Equal((Hud, 1f), (World.Current<GamingUIState>(), Time.timeScale));
		GameController.RemoveAds = true;
		Hud.OnPauseButtonClick();
		Assert.Equal(ads + 1, Ads);
		GamingManager.Score = 9;
		// Restart returns to the HUD with time running and the score back at 0.
		World.Tap(pause.restartButton);
		Assert.Equal((Hud, 1f, 0), (World.Current<GamingUIState>(), Time.timeScale, GamingManager.Score));
		// Leaving to the menu resets the one-game kill mission from 3 to 0, restores time and
		// loads EmptyScene.
		var kills = MissionManager.Instance[GameController.CurrentPlayingMap].Find(x => x.Type == MissionType.KillAnyZombiesCountInOneGame);
		kills.Current = 3;
		Hud.OnPauseButtonClick();
		World.Tap(pause.menuButton);
		F(2);
		Assert.Equal((true, 0, 1f), (World.Current<MapUIState>() != null, kills.Current, Time.timeScale));
		Assert.Contains(Host.LoadedScenes, s => s.name == "EmptyScene");
	}

	[Fact]
	public void TurretFiresAtItsRateAtEnemiesInRange()
	{
		Round();
		// The turret at (0, 1.2, 20) has range 10. The enemy at (0, 14) is about 6.1 away and dies
		// within a second at one shot per second; the one at (15, 20) is about 15.05 away and is
		// still alive after 3 s.
		GameController.TulletUsing = new TulletModelGaming { CurrentDamage = 5, Range = 10, FrequencyPerMin = 60 };
		var near = Enemy(0, 14);
		var far = Enemy(15, 20);
		F();
		// The freeze holds both enemies in place so their distances to the turret stay fixed.
		GamingManager.FreezeAll(true);
		World.Add<TurretShooter>(null, t => { t.transform.position = new Vector3(0, 1.2f, 20); t.ProjectilePrefab = M.Weapons[0].ProjectilePrefab; })
			.gameObject.AddComponent<AITurret>();
		F(2);
		Assert.True(near.isAlive);
		Run(1);
		Assert.False(near.isAlive);
		Run(2);
		Assert.True(far.isAlive);
	}

	[Fact]
	public void RocketExplodesOnHitOrAfter5sAndReloads()
	{
		GameObject rocket = null;
		Round(() =>
		{
			var boom = Host.NewPrefab("Explosion");
			boom.AddComponent<FPSExplosion>().Radius = 3;
			Host.RegisterResource("Game/ExplosionSpawnItem", boom);
			M.Weapons[0].name = "Spare";
			// The hjt_tou child is the loaded rocket whose active flag the test watches.
			rocket = World.Obj("hjt_tou", World.Obj("RPG", M.Camera.gameObject).AddComponent<RocketShooter>().gameObject);
		}, Gun("RPG", 10));
		var a = Enemy(0, 5);
		var b = Enemy(2, 6);
		F();
		// The rocket hits the enemy 5 ahead, and its radius-3 blast also kills the one about 2.24
		// units away, at (2, 6). The loaded rocket is hidden until the reload, which is done
		// within 2.5 s.
		Shoot();
		Run(0.5f);
		Assert.Equal((false, false, false, 2), (a.isAlive, b.isAlive, rocket.activeSelf, GamingManager.KilledZombiesCount));
		Tap("Reload");
		Run(2.5f);
		Assert.True(rocket.activeSelf);
		// Turned to yaw -90, the shot hits nothing; no explosion exists at 4.5 s, but one does by
		// 5.1 s, past -100 on the x axis.
		M.Camera.Yaw = -90;
		F();
		Shoot();
		Run(4.5f);
		Assert.Empty(Object.FindObjectsOfType<FPSExplosion>());
		Run(0.6f);
		Assert.True(Object.FindObjectOfType<FPSExplosion>().transform.position.x < -100);
		// A RocketShooter with no child model is activated; the call must not throw.
		World.Obj("NoModel", M.Camera.gameObject).AddComponent<RocketShooter>().Activate();
	}

	[Fact]
	public void SniperHeadshotKillPlaysTheBulletCamera()
	{
		BulletEffectCamera bec = null;
		Round(() => bec = World.Add<BulletEffectCamera>(M.Camera.gameObject, x => { World.Obj("Bullet", x.gameObject); x.transform.localPosition = Vector3.zero; }), Gun("Sniper", 10, "X4"));
		Enemy(0, 5);
		M.Camera.Pitch = -4;
		F();
		Shoot();
		F();
		// A sniper headshot kill sets the time scale to 0.001 and freezes the player. Two seconds
		// later the HUD is hidden and the bullet camera is 4 to 4.6 units from (0, 1.7, 5). After
		// 1.5 s more, time, HUD and player are back and the camera is hidden.
		Assert.True(Time.timeScale == 0.001f && P.Freeze.Active);
		Run(2);
		Assert.False(Hud.gameObject.activeSelf);
		Assert.InRange(Vector3.Distance(bec.transform.position, new Vector3(0, 1.7f, 5)), 4, 4.6f);
		Run(1.5f);
		Assert.True(Time.timeScale == 1 && !P.Freeze.Active && Hud.gameObject.activeSelf && !bec.gameObject.activeSelf);
		// An explosion sent to the player followed by a revive still leaves the player unfrozen
		// and the bullet camera hidden.
		P.ExplosionEffectToPosition.Send(Vector3.zero);
		GamingManager.Revive();
		Assert.False(P.Freeze.Active || bec.gameObject.activeSelf);
		Object.Destroy(bec.gameObject);
		F();
		// After destruction, neither private static delegate on GamingManager may still hold the
		// bullet camera as a target; a null delegate counts as empty.
		foreach(var ev in new[] { "RestartDelegate", "ReviveDelegate" })
			Assert.DoesNotContain(bec, ((Delegate)typeof(GamingManager).GetField(ev, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList().Select(d => d.Target) ?? []);
	}

	[Fact]
	public void EventsFreezeAllAndPullTheirCameraBack()
	{
		Round();
		var e = Enemy(0, 5);
		F();
		// anim gives an event its Animation with a 0.2 s clip named a.
		Action<SpawnedEvent> anim = x => (x.EventAnimation = x.gameObject.AddComponent<Animation>()).clip = new AnimationClip { name = "a", length = 0.2f };
		var ev = World.Add<GameOverEvent>(null, anim);
		var cam = ev.EventCameraTransform;
		// The GameOverEvent freezes the enemy at once, and its camera starts at the player
		// camera's position. By 2.2 s the camera has returned to its local origin, and by 4.2 s
		// zhujueAnimator has Down set.
		Assert.Equal((M.Camera.transform.position, EnemyAIState.Freezing), (cam.position, e.AIState));
		Run(2.2f);
		Assert.True(cam.localPosition.magnitude < 0.01f);
		Run(2);
		Assert.True(ev.zhujueAnimator.GetBool("Down"));
		ev.gameObject.SetActive(false);
		// Deactivating the event releases the enemy from Freezing.
		Assert.NotEqual(EnemyAIState.Freezing, e.AIState);
		var p = Host.NewPrefab("Event");
		World.Obj("Camera", p).AddComponent<Camera>();
		anim(p.AddComponent<SpawnedEvent>());
		// A pooled SpawnedEvent with its own camera stays active at 2.9 s and is inactive by 3.1
		// s.
		var s = PoolManager.Pools["Humanoid"].Spawn(p.transform, Vector3.zero, Quaternion.identity).gameObject;
		Run(2.9f);
		Assert.True(s.activeSelf);
		Run(0.2f);
		Assert.False(s.activeSelf);
	}

	[Fact]
	public void StartEventHidesHudAndPlayerUntilPathEndsOrTouch()
	{
		Round();
		// The first pass has no touch, so the 10-unit camera path plays out; the second pass has
		// one touch, which cuts the event short. Both end with the player and HUD back and the
		// event deactivated.
		for(int touch = 0; touch < 2; touch++)
		{
			var end = World.Obj("End").transform;
			end.position = new Vector3(0, 0, 10);
			// The anchor carries a MoveThoughNodes mover from the event's own position to End.
			var go = World.Add<StartEvent>(null, x => (x.StartEventCameraAnchor = World.Obj("Anchor", x.gameObject, false).transform)
				.gameObject.AddComponent<PelvaRia.MoveThoughNodes>().Nodes = new[] { x.transform, end }).gameObject;
			Run(1.5f);
			Assert.False(P.gameObject.activeSelf || Hud.gameObject.activeSelf);
			Host.SetTouchCount(touch);
			Run(touch == 0 ? 1 : 0.1f);
			// With no touch the player is still hidden a second later; with a touch it is back
			// within 0.1 s.
			Assert.Equal(touch == 1, P.gameObject.activeSelf);
			Run(1.5f);
			Assert.True(P.gameObject.activeSelf && Hud.gameObject.activeSelf && !go.activeSelf);
		}
	}
}
