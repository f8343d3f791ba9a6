using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

// The pieces of a map scene the tests reach.
public class MapScene
{
	public GamingManager Gaming;
	public FPSPlayerEventHandler Player;
	public FPSCamera Camera;
	public List<FPSWeaponShooter> Weapons = new List<FPSWeaponShooter>();
	public MobileFPSInput Input;
	public EnemyWaveManager Waves;
	public EnemySpawnPoint Spawn;
	public BuildingDamageHandler Base;
	public EnemyOrSurvivorTrigger BaseZone, SafeZone;
	public SurvivorAiWithNavAgent Survivor;
	public EnemyAIWithNavAgent EnemyPrefab;
}

// A map scene as the scene holds it. Layout (x, z): base building (0,0) with MaxHealth 100; enemies spawn at (0,30) and rush the base;
// EnemyRushTarget (0,-20) holds the base trigger (enemies, layer 25); SurvivorTarget (20,0) holds the safe trigger (survivors, layer 22);
// patrol points (10,10) and (-10,10); a survivor placed at (20,40); the player at (0,1.2,-5) looking along +z (level with the bodies, y 1.2; heads at 1.7).
// Waves (Duration 10 s each): wave 0 one "Zombie", wave 1 two, wave 2 one; each entry's Duration 1 s. Enemy "Zombie": MaxHealth 10, MoveSpeed 4,
// AttackRange 1, AttackFrequency 1, AttackDamage 10, death delay 1 s, coin 5, exp 3, score 7, child colliders "Body" (centre y 1.2, r 0.5) and "Head" (y 1.7, r 0.3) on layer 0 for bullets.
// Weapons: one per GameController.GunsUsing entry (named by gun ID) plus "4GatlingGun", each firing the "Bullet" prefab (MobileHitscanBullet).
public static partial class World
{
	public static MapScene Map;

	// Registers the "Loading" scene and the map scene under map's name (building World.Map), the enemy prefab and the help effect.
	public static void RegisterMap(GameMap map = GameMap.Map1, Action<MapScene> init = null)
	{
		Host.RegisterScene("Loading", () => Add<LoadingHelper>());
		Host.RegisterScene(map.ToString(), () => { Map = MapScene(); init?.Invoke(Map); });
	}

	// Builds the map scene now, in the current scene.
	public static MapScene MapScene()
	{
		var m = new MapScene();
		PoolManager.Pools.Create("Projectile");
		PoolManager.Pools.Create("Humanoid").dontReparent = true;
		PoolManager.Pools.Create("ParticlesPool");
		if(Resources.Load("Effects/prefab-help") == null) Host.RegisterResource("Effects/prefab-help", Host.NewPrefab("Help"));
		m.EnemyPrefab = Resources.Load<EnemyAIWithNavAgent>("Human/Zombie") ?? MapEnemy<EnemyAIWithNavAgent>("Zombie");

		var gm = Obj("GamingManager", null, false);
		m.Gaming = gm.AddComponent<GamingManager>();
		m.Gaming.EnemyRushTarget = MapZone("EnemyRushTarget", gm, new Vector3(0, 0, -20), true, out m.BaseZone);
		m.Gaming.SurvivorTarget = MapZone("SurvivorTarget", gm, new Vector3(20, 0, 0), false, out m.SafeZone);
		m.Gaming.PatrolPoints = new[] { At("Patrol1", gm, new Vector3(10, 0, 10)).transform, At("Patrol2", gm, new Vector3(-10, 0, 10)).transform };
		gm.SetActive(true);

		var b = At("Base", null, Vector3.zero, false);
		m.Base = b.AddComponent<BuildingDamageHandler>();
		m.Base.MaxHealth = 100;
		m.Base.Respawns = false;
		b.SetActive(true);

		var p = At("Player", null, new Vector3(0, 1.2f, -5), false);
		m.Player = p.AddComponent<FPSPlayerEventHandler>();
		var cam = Obj("FPSCamera", p);
		cam.AddComponent<Camera>();
		m.Camera = cam.AddComponent<FPSCamera>();
		var bullet = Host.NewPrefab("Bullet");
		bullet.AddComponent<MobileHitscanBullet>();
		var ids = new List<string>();
		foreach(var g in GameController.GunsUsing) if(g != null) ids.Add(g.ID);
		ids.Add("4GatlingGun");
		foreach(var id in ids)
		{
			var w = Obj(id, cam).AddComponent<FPSWeaponShooter>();
			w.ProjectilePrefab = bullet;
			m.Weapons.Add(w);
		}
		p.SetActive(true);
		m.Input = Add<MobileFPSInput>();

		m.Waves = Add<EnemyWaveManager>(null, w => w.waves = new[] { Wave(0, 10), Wave(1, 10), Wave(2, 10) });
		var sp = At("EnemySpawnPoint", null, new Vector3(0, 0, 30), false);
		m.Spawn = sp.AddComponent<EnemySpawnPoint>();
		m.Spawn.EnemyWaves = new[] { Spawn(0, 1), Spawn(1, 2), Spawn(2, 1) };
		sp.SetActive(true);

		var s = At("Survivor", null, new Vector3(20, 0, 40), false);
		m.Survivor = Survivor<SurvivorAiWithNavAgent>(s);
		s.SetActive(true);
		return m;
	}

	// The combat HUD under a UI root (inactive until the root activates): buttons with a label and a TweenScale each, the weapon icon, drag area,
	// message label and tween, warnings, kill labels.
	public static GamingUIState MapHUD(GameObject root)
	{
		var go = Obj("GamingUIState", root, false);
		var g = go.AddComponent<GamingUIState>();
		foreach(var n in new[] { "ReloadButton", "C4Button", "GatlingGunButton", "TimeFreezingButton", "SuperClipButton", "SkipWavesButton", "DoubleCoinsButton" })
		{
			var b = Obj(n, go);
			Obj("Label", b).AddComponent<UILabel>();
			b.AddComponent<TweenScale>();
			typeof(GamingUIState).GetField(n).SetValue(g, b);
		}
		g.ChangeToNextWeaponButton = Obj("ChangeToNextWeaponButton", go);
		g.ChangeToNextWeaponButton.AddComponent<UISprite>();
		g.dragButton = Obj("Drag", go).AddComponent<UIDragSpringDelta>();
		g.GameMessageUITweener = Obj("GameMessage", go).AddComponent<TweenAlpha>();
		g.warningLeft = Obj("WarningLeft", go).AddComponent<TweenAlpha>().gameObject.AddComponent<WarningAnimation>();
		g.warningRight = Obj("WarningRight", go).AddComponent<TweenAlpha>().gameObject.AddComponent<WarningAnimation>();
		g.changgGunIcons = new[] { "gun1", "gun2", "gun3" };
		Fill(g);
		return g;
	}

	// An enemy prefab (T: EnemyAIWithNavAgent or a subclass) registered under "Human/<name>".
	public static T MapEnemy<T>(string name) where T : EnemyAIWithNavAgent
	{
		var e = Host.NewPrefab(name);
		e.layer = 25;
		Body(e);
		var head = Obj("Head", e).AddComponent<SphereCollider>();
		head.radius = 0.3f;
		head.center = new Vector3(0, 1.7f, 0);
		var ai = e.AddComponent<T>();
		ai.MaxHealth = 10;
		ai.MinDeathDelay = ai.MaxDeathDelay = 1;
		ai.Respawns = false;
		ai.AttackDamage = 10;
		ai.coin = 5; ai.exp = 3; ai.score = 7;
		ai.WalkingAudios = new[] { new AudioClip() };
		Host.RegisterResource("Human/" + name, e);
		return ai;
	}

	// A survivor prefab (T: SurvivorAiWithNavAgent or FacebookSurvivorAIwithNavAgent) registered under "Human/<name>".
	public static T MapSurvivor<T>(string name) where T : SurvivorAiWithNavAgent
	{
		var s = Survivor<T>(Host.NewPrefab(name));
		Host.RegisterResource("Human/" + name, s.gameObject);
		return s;
	}

	// Layer 22, MaxHealth 10, no respawn; its colliders sit above its feet, clear of its own respawn check.
	static T Survivor<T>(GameObject go) where T : SurvivorAiWithNavAgent
	{
		go.layer = 22;
		Body(go);
		var s = go.AddComponent<T>();
		s.MaxHealth = 10;
		s.Respawns = false;
		s.RespawnCheckRadius = 0.5f;
		return s;
	}

	// Animator, NavMeshAgent, AudioSource, kinematic Rigidbody, a trigger-side collider on the root and a "Body" collider (layer 0) for bullets.
	static void Body(GameObject go)
	{
		go.AddComponent<Animator>();
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<AudioSource>();
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<SphereCollider>().center = new Vector3(0, 1.2f, 0);
		Obj("Body", go).AddComponent<SphereCollider>().center = new Vector3(0, 1.2f, 0);
	}

	static Transform MapZone(string name, GameObject parent, Vector3 pos, bool enemy, out EnemyOrSurvivorTrigger zone)
	{
		var go = At(name, parent, pos, false);
		var c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 2;
		zone = go.AddComponent<EnemyOrSurvivorTrigger>();
		zone.enemy = enemy;
		go.SetActive(true);
		return go.transform;
	}

	static GameObject At(string name, GameObject parent, Vector3 pos, bool active = true)
	{
		var go = Obj(name, parent, active);
		go.transform.position = pos;
		return go;
	}

	static EnemyWaveModel Wave(int id, float duration) => new EnemyWaveModel { WaveID = id, Duration = duration };
	static EnemySpawnModel Spawn(int wave, int count) => new EnemySpawnModel { WaveID = wave, EnemyName = "Zombie", EnemyCount = count, Index = 0, Duration = 1 };
}
