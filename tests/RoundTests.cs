/*
 * Runs whole rounds on the map scene without the player's HUD. Round rebuilds the world and
 * missions, builds the map scene with its spawn point on or off, and lets one frame pass so the
 * scene starts. Spawn takes prefabs from the Humanoid pool, Zombies counts live enemy components,
 * and Mission reads a mission's progress on the current map. Tests subscribe to the static
 * DoEnemyWave event and read GamingManager counters, then step frames or time. They check wave
 * timing, enemy and survivor AI, kills and rewards, the base falling, revive, restart and
 * freezing.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class RoundTests
{
	/// <summary>
	/// Registered with the player, it collects each ShowGameMessage text in order, so tests can
	/// check what was shown and how often.
	/// </summary>
	class Messages { public List<string> All = new List<string>(); void OnMessage_ShowGameMessage(string m) => All.Add(m); }

	static MapScene Round(bool spawns = true)
	{
		World.Reset();
		World.Missions();
		var m = World.MapScene();
		// With the spawn point off, no wave enemies appear, and tests place their own.
		m.Spawn.gameObject.SetActive(spawns);
		World.Frames(1);
		return m;
	}

	static T Spawn<T>(T prefab, float x, float z) where T : Component => PoolManager.Pools["Humanoid"].Spawn(prefab.transform, new Vector3(x, 0, z), Quaternion.identity).GetComponent<T>();
	static int Zombies => Object.FindObjectsOfType<EnemyAIWithNavAgent>().Length;
	static int Mission(MissionType t) => MissionManager.Instance[GameController.CurrentPlayingMap].Find(x => x.Type == t).Current;

	[Fact]
	public void TheShopsStartLoadsTheMapAndTheRoundRuns()
	{
		World.Reset();
		World.Missions();
		World.RegisterMap(GameMap.Map2);
		GameController.CurrentPlayingMap = GameMap.Map2;
		GameController.ShowToturial = false;
		// The HUD is built under the shop's parent, and the first gun gets an X4 scope.
		// StartTheGame loads Map2, enters the gaming state and puts M40 first, so the HUD starts
		// on gun1 with the sniper scope shown.
		var shop = World.Shop(true, s => { World.MapHUD(s.transform.parent.gameObject); s.guns[0].Scope1 = "X4"; });
		shop.StartTheGame();
		World.Frames(5);
		Assert.Equal("Map2", Application.loadedLevelName);
		Assert.NotNull(World.Current<GamingUIState>());
		Assert.Equal("M40", World.Map.Weapons[0].name);
		var hud = World.Current<GamingUIState>();
		Assert.Equal(("gun1", "X4", true, false), (hud.ChangeToNextWeaponButton.GetComponent<UISprite>().spriteName, hud.ScopeMagnificationLabel.text, hud.SniperScope.activeSelf, hud.Crosshair.activeSelf));
		// Twelve seconds in, the first wave has started, its one Zombie is out, and the base has
		// already taken damage.
		World.Run(12f);
		Assert.Equal(1, GamingManager.Waves);
		Assert.Equal("Zombie", Object.FindObjectsOfType<EnemyAIWithNavAgent>().Single().name);
		Assert.True(GamingManager.BaseBuildingHealth < 100);
	}

	[Fact]
	public void WavesStartAfter3sFollowEachDurationAndRepeatTheLastTwo()
	{
		var m = Round(false);
		// Every wave lasts 2 s, and the first starts at 3 s. By 10.5 s, waves have started at 3,
		// 5, 7 and 9 with IDs 0, 1, 2 and then 1 again. PassedTime is 7, the whole seconds since 3
		// s.
		foreach(var w in m.Waves.waves) w.Duration = 2;
		var ids = new List<int>();
		EnemyWaveManager.DoEnemyWave += ids.Add;
		var label = World.Add<DebugTimePassed>().GetComponent<UILabel>();
		World.Run(2.9f);
		Assert.Empty(ids);
		World.Run(7.6f);
		Assert.Equal(new[] { 0, 1, 2, 1 }, ids);
		Assert.Equal(4, GamingManager.Waves);
		Assert.Equal(7, GamingManager.PassedTime);
		Assert.Equal("00:07", label.text);
		// A disabled copy of the manager takes over the waves before the running one is destroyed.
		// After Restart no wave starts in 5 s, so Waves stays 0 and PassedTime still reads 7.
		World.Add<EnemyWaveManager>(null, w => { w.waves = m.Waves.waves; w.enabled = false; });
		Object.Destroy(m.Waves.gameObject);
		World.Frames(1);
		GamingManager.Restart();
		World.Run(5f);
		Assert.Equal(new[] { 0, 7 }, new[] { GamingManager.Waves, GamingManager.PassedTime });
	}

	[Fact]
	public void SpawnPointStaggersWaveEnemiesFromThePoolFreezingHoldsThemRestartOrSkipCancelsThem()
	{
		var m = Round();
		m.Spawn.EnemyWaves[0].EnemyCount = 3;
		m.Spawn.EnemyWaves[0].Duration = 2;
		var times = new List<float>();
		int waves = 0;
		EnemyWaveManager.DoEnemyWave += w => waves++;
		// Each time the zombie count grows, the time is recorded: three zombies arrive one after
		// another after the 3 s wave start, and each is a pooled Zombie.
		while(Time.time < 10f)
		{
			World.Frames(1);
			if(Zombies > times.Count) times.Add(Time.time);
		}
		Assert.Equal(3, times.Count);
		Assert.True(times[0] > 3.1f && times[1] > times[0] && times[2] > times[1]);
		Assert.All(Object.FindObjectsOfType<EnemyAIWithNavAgent>(), e => Assert.True(e.name == "Zombie" && PoolManager.Pools["Humanoid"].IsSpawned(e.transform)));
		while(waves < 2) World.Frames(1);
		// Restart during the second wave clears every zombie within 2.5 s and sets the wave count
		// back to 0.
		GamingManager.Restart();
		World.Run(2.5f);
		Assert.Equal(0, Zombies);
		Assert.Equal(0, GamingManager.Waves);
		while(waves < 3) World.Frames(1);
		// The handler added here freezes everything whenever a wave starts. The wave event raised
		// by the skip is frozen at once, so none of its enemies appear in 2 s, and one appears
		// within a second of release.
		EnemyWaveManager.DoEnemyWave += w => GamingManager.FreezeAll(true);
		GamingManager.DoSkipWaves(1);
		World.Run(2f);
		Assert.Equal(0, Zombies);
		Assert.Equal(new[] { 4, 3 }, new[] { waves, GamingManager.Waves });
		GamingManager.FreezeAll(false);
		World.Run(1f);
		Assert.Equal(1, Zombies);
	}

	[Fact]
	public void EnemiesRushTheBaseOrANearSurvivorAttackAtTheirPaceStallWhenHitAndSucceedAtTheTarget()
	{
		var m = Round(false);
		// A zombie 10 units out is attacking by 2.6 s and has taken the base from 100 to 90;
		// another second brings a second hit of 10.
		var a = Spawn(m.EnemyPrefab, 0, 10);
		World.Run(2.6f);
		Assert.Equal(EnemyAIState.Attacking, a.AIState);
		Assert.Equal(90, GamingManager.BaseBuildingHealth);
		World.Run(1f);
		Assert.Equal(80, GamingManager.BaseBuildingHealth);
		// Two hits 0.2 s apart still let one more base hit land in the next 0.8 s, taking the base
		// to 70.
		a.PlayerCauseDamage(1);
		World.Run(0.2f);
		a.PlayerCauseDamage(1);
		World.Run(0.8f);
		Assert.Equal(70, GamingManager.BaseBuildingHealth);
		a.PlayerCauseDamage(8);

		// On DailyMap, a zombie hit once stays where it is for at least 1.8 s, moves again by 2.5
		// s and has speed 8.
		GameController.CurrentPlayingMap = GameMap.DailyMap;
		var b = Spawn(m.EnemyPrefab, -20, 30);
		World.Run(0.5f);
		b.PlayerCauseDamage(1);
		var at = b.transform.position;
		World.Run(1.8f);
		Assert.Equal(at, b.transform.position);
		World.Run(0.7f);
		Assert.NotEqual(at, b.transform.position);
		Assert.Equal(8f, b.GetComponent<NavMeshAgent>().speed);

		// With the survivor placed nearby, c attacks it; the survivor turns Damaged, stops, and
		// one hit particle is pooled. e, spawned later, heads for the origin instead.
		m.Survivor.transform.position = new Vector3(-10, 0, 20);
		var c = Spawn(m.EnemyPrefab, -10, 28);
		var d = Spawn(m.EnemyPrefab, -12, 27);
		c.AttackDamage = d.AttackDamage = 1;
		World.Run(3.5f);
		Assert.Equal(EnemyAIState.Attacking, c.AIState);
		Assert.Equal(SurvivorAIState.Damaged, m.Survivor.AIState);
		Assert.Equal(0f, m.Survivor.GetComponent<NavMeshAgent>().speed);
		Assert.Equal(1, PoolManager.Pools["ParticlesPool"].transform.childCount);
		var e = Spawn(m.EnemyPrefab, -10, 25);
		World.Run(1.2f);
		Assert.Equal(Vector3.zero, e.GetComponent<NavMeshAgent>().destination);

		// A zombie spawned at (0, -20) is counted as succeeded within two frames.
		var f = Spawn(m.EnemyPrefab, 0, -20);
		World.Frames(2);
		Assert.Equal(EnemyAIState.Succeed, f.AIState);
		Assert.Equal(1, GamingManager.SucceededEnemies);
	}

	[Fact]
	public void AnEnemyKilledRightAfterItsTargetFallsStaysDead()
	{
		var m = Round(false);
		// Two cases are run: an enemy far off that goes for the survivor, and one right by a base
		// at 10 health. Each enemy is hit for 10 once its target has fallen, and must still be
		// Dead 1.5 s later with a fixed 3 s death delay.
		foreach(var (x, z, fell) in new (float, float, System.Func<bool>)[] { (20, 42, () => !m.Survivor.isAlive), (0, 2, () => !m.Base.isAlive) })
		{
			GamingManager.BaseBuildingHealth = 10;
			var e = Spawn(m.EnemyPrefab, x, z);
			e.MinDeathDelay = e.MaxDeathDelay = 3;
			while(e.isAlive && Time.time < 30f)
			{
				World.Frames(1);
				if(fell()) e.PlayerCauseDamage(10);
			}
			World.Run(1.5f);
			Assert.Equal(EnemyAIState.Dead, e.AIState);
		}
	}

	[Fact]
	public void PatrolEnemiesWanderThePatrolPointsUntilASurvivorIsInRange()
	{
		var m = Round(false);
		var prefab = World.MapEnemy<PatrolEnemyAIWithNavAgent>("Patrol");
		var ai = Spawn(prefab, 0, 10);
		var p = ai.gameObject;
		ai.AttackDamage = 1;
		// At 1 s and at 9 s, the patrol enemy heads to one of the scene's patrol points and stays
		// in Patrol; a survivor 5 units away makes it follow or attack within a second.
		var points = m.Gaming.PatrolPoints.Select(t => t.position).ToList();
		World.Run(1f);
		Assert.Contains(p.GetComponent<NavMeshAgent>().destination, points);
		World.Run(8f);
		Assert.Contains(p.GetComponent<NavMeshAgent>().destination, points);
		Assert.Equal(EnemyAIState.Patrol, ai.AIState);
		m.Survivor.transform.position = p.transform.position + new Vector3(0, 0, 5);
		World.Run(1f);
		Assert.Contains(ai.AIState, new[] { EnemyAIState.Following, EnemyAIState.Attacking });
		// An instance placed outside the pool and then destroyed must not remain in the enemy list
		// after Restart.
		var placed = ((GameObject)Object.Instantiate(prefab.gameObject)).GetComponent<PatrolEnemyAIWithNavAgent>();
		World.Frames(1);
		Object.Destroy(placed.gameObject);
		World.Frames(1);
		GamingManager.Restart();
		Assert.DoesNotContain(placed, GamingManager.Enemies);
	}

	[Fact]
	public void APlayerKillIsCountedAndTheEnemyLeavesAfterItsDeathDelay()
	{
		var m = Round(false);
		var shown = new Messages();
		GamingManager.Player.Register(shown);
		// changes counts count-change events: two enemies added and two removed make 4.
		int count = GamingManager.CharactorsCount, changes = 0;
		System.Action<int> on = c => changes++;
		GamingManager.OnCharactorsCountChange += on;
		var a = Spawn(m.EnemyPrefab, 0, 25);
		var placed = ((GameObject)Object.Instantiate(m.EnemyPrefab.gameObject, new Vector3(5, 0, 25), Quaternion.identity)).GetComponent<EnemyAIWithNavAgent>();
		World.Frames(1);
		Assert.Equal(count + 2, GamingManager.CharactorsCount);
		// a takes 4, then 6 as a headshot, then 6 more after it is dead; placed takes 10 with
		// double coins on. The result is two kills, one headshot message, 15 coins, 6 exp and 14
		// score.
		a.Respawns = placed.Respawns = true;
		a.PlayerCauseDamage(4);
		a.PlayerCauseDamage(6, true);
		a.PlayerCauseDamage(6);
		GamingManager.isDoubleCoins = true;
		placed.PlayerCauseDamage(10);
		// Both bodies remain at 0.9 s. By 1.1 s the pooled one is despawned and the placed one
		// hidden.
		World.Run(0.9f);
		Assert.True(a.gameObject.activeSelf && placed.gameObject.activeSelf);
		World.Run(0.2f);
		Assert.False(PoolManager.Pools["Humanoid"].IsSpawned(a.transform));
		Assert.False(a.gameObject.activeSelf || placed.gameObject.activeSelf);
		Assert.Equal(new[] { 2, 15, 6, 14 }, new[] { GamingManager.KilledZombiesCount, GamingManager.CoinsAward, GamingManager.ExpAward, GamingManager.Score });
		Assert.Equal(2, Mission(MissionType.KillAnyZombiesCountInOneGame));
		Assert.Equal(2, AchievementManager.Instance.Achievements.Find(x => x.type == AchievementType.KillAnyZombiesCountInInAllGame).Current);
		Assert.Equal("msg-headshot", shown.All.Single());
		Assert.Equal(count, GamingManager.CharactorsCount);
		Assert.Equal(4, changes);
		GamingManager.OnCharactorsCountChange -= on;
		// Three seconds later, a is still inactive even though Respawns is set, placed keeps its
		// position, and a new spawn lands where asked.
		World.Run(3f);
		Assert.False(a.gameObject.activeSelf);
		Assert.Equal(new Vector3(5, 0, 25), placed.transform.position);
		Assert.Equal(new Vector3(7, 0, 9), Spawn(m.EnemyPrefab, 7, 9).transform.position);
	}

	[Fact]
	public void SurvivorsInTheSafeAreaAreSavedOnceFriendsCompleteTheirMissionAndShootingOneIsCounted()
	{
		var m = Round(false);
		MissionManager.NewFacebookMission("fb1", "Ann");
		GameController.CurrentPlayingMap = new[] { GameMap.Map1, GameMap.Map2, GameMap.Map3 }.First(x => MissionManager.GetGameMapFacebookMissions(x).Count > 0);
		var mission = MissionManager.GetGameMapFacebookMissions(GameController.CurrentPlayingMap)[0];
		// Five waves: four of 1 s and a last of 30 s. The friend spawn point's first wave also
		// lasts 1 s.
		m.Waves.waves = new[] { 1, 1, 1, 1, 30 }.Select((d, i) => new EnemyWaveModel { WaveID = i, Duration = d }).ToArray();
		var friend = World.MapSurvivor<FacebookSurvivorAIwithNavAgent>("n111");
		var fb = World.Obj("Friends", null, false);
		fb.transform.position = new Vector3(20, 0, 6);
		fb.AddComponent<FacebookSurvivorsSpawnPoint>();
		fb.SetActive(true);
		fb.GetComponent<FacebookSurvivorsSpawnPoint>().EnemyWaves[0].Duration = 1;
		m.Survivor.transform.position = new Vector3(20, 0, 5);

		var manPrefab = World.MapSurvivor<SurvivorAiWithNavAgent>("Man");
		var man = Spawn(manPrefab, -20, 40);
		var shown = new Messages();
		GamingManager.Player.Register(shown);
		// Each hit on a survivor shows the warning, and the two hits count as one survivor kill.
		man.SetExploasion();
		man.PlayerCauseDamage(4);
		man.PlayerCauseDamage(6);
		Assert.Equal(new[] { "lb-dontshootsurvivors", "lb-dontshootsurvivors" }, shown.All);
		Assert.Equal(1, GamingManager.PlayerKillSurvivorsCount);

		FacebookSurvivorAIwithNavAgent f = null;
		// Within 11 s the friend named fb1 appears and is saved out of the pool. The map survivor
		// is saved too, and the friend mission is completed.
		while(Time.time < 11f)
		{
			World.Frames(1);
			f = f ?? Object.FindObjectOfType<FacebookSurvivorAIwithNavAgent>();
		}
		Assert.Equal("fb1", f.name);
		Assert.False(PoolManager.Pools["Humanoid"].IsSpawned(f.transform));
		Assert.Equal(1, GamingManager.SavedSurvivorsCount);
		Assert.False(m.Survivor.gameObject.activeSelf);
		Assert.Equal(1, Mission(MissionType.ProtectAnySurvivorsCountInAllGame));
		Assert.Equal(1, GamingManager.SavedFriendsCount);
		Assert.True(mission.IsCompleted);
		// Spawning man again returns the same pooled instance, with its agent running and its body
		// kinematic.
		Assert.Same(man, Spawn(manPrefab, -20, 40));
		Assert.False(man.GetComponent<NavMeshAgent>().isStopped || !man.GetComponent<Rigidbody>().isKinematic);
		// Projectiles parented to man are removed when it is saved.
		var holes = new[] { 1, 2 }.Select(i => PoolManager.Pools["Projectile"].Spawn(m.Weapons[0].ProjectilePrefab.transform, Vector3.zero, Quaternion.identity)).ToList();
		holes.ForEach(h => h.parent = man.transform);
		man.SurvivorSaved();
		Assert.Empty(man.GetComponentsInChildren<MobileHitscanBullet>(true));
	}

	[Fact]
	public void ExplodingItemsAreListedWhileEnabledAndTakeThePlayersDamageWhileAlive()
	{
		Round(false);
		// Listed while enabled: 5 of 20 damage leaves it standing, and 15 more kills it and drops
		// it from the list within two frames.
		var x = World.Add<ExplodingItemDamageHanlder>(null, e => { e.MaxHealth = 20; e.Respawns = false; });
		Assert.Contains(x, GamingManager.ExplodingItems);
		x.PlayerCauseDamage(5);
		Assert.True(x.isAlive);
		x.PlayerCauseDamage(15);
		World.Frames(2);
		Assert.False(x.isAlive);
		Assert.DoesNotContain(x, GamingManager.ExplodingItems);
	}

	[Fact]
	public void TheBaseFallingEndsTheRoundOnceAndReviveAndRestartResetIt()
	{
		var m = Round();
		GameController.GamingItems = new Dictionary<string, ItemModel> { { "Xhp07", new ItemModel { ID = "Xhp07" } } };
		// An empty state and a revive state are added, and the revive button gets a TweenAlpha.
		World.UI(typeof(EmptyUIState), typeof(ReviveUIState)).GetComponentInChildren<ReviveUIState>().ReviveNowButton.AddComponent<TweenAlpha>();
		var ids = new List<int>();
		EnemyWaveManager.DoEnemyWave += ids.Add;
		World.Run(13.2f);
		var e = Object.FindObjectsOfType<EnemyAIWithNavAgent>()[0];
		GamingManager.KilledZombiesCount = GamingManager.Score = 3;
		// Two projectiles stuck in the base must be gone once it falls.
		new[] { 1, 2 }.ToList().ForEach(i => PoolManager.Pools["Projectile"].Spawn(m.Weapons[0].ProjectilePrefab.transform, Vector3.zero, Quaternion.identity).parent = m.Base.transform);
		// 100 damage hides the base, shows the revive state and sets the enemy's walkable mask to
		// 9. A later GameOver leaves the mask the test set to 1 unchanged, so the round ends only
		// once.
		m.Base.Damage(100);
		World.Frames(2);
		Assert.False(m.Base.gameObject.activeSelf);
		Assert.Empty(m.Base.GetComponentsInChildren<MobileHitscanBullet>(true));
		Assert.NotNull(World.Current<ReviveUIState>());
		Assert.Equal(9, e.GetComponent<NavMeshAgent>().walkableMask);
		e.GetComponent<NavMeshAgent>().walkableMask = 1;
		GamingManager.GameOver();
		Assert.Equal(1, e.GetComponent<NavMeshAgent>().walkableMask);

		// Revive restores the base at 100 health and clears the zombies. The current wave fires
		// again, giving IDs 0, 1, 1 and Waves 2, and the kill count of 3 is kept.
		GamingManager.Revive();
		World.Frames(1);
		Assert.True(m.Base.gameObject.activeSelf && m.Base.isAlive);
		Assert.Equal(100, GamingManager.BaseBuildingHealth);
		Assert.Equal(0, Zombies);
		World.Run(0.6f);
		Assert.Equal(new[] { 0, 1, 1 }, ids);
		Assert.Equal(2, GamingManager.Waves);
		Assert.Equal(3, GamingManager.KilledZombiesCount);

		// Restart resets the per-game counters and the one-game mission and achievement, keeps the
		// all-game kill mission at 3, and starts over from wave 0 after 3 s.
		m.Base.Damage(30);
		MissionManager.SimpleReportEnemyKills(GameController.CurrentPlayingMap, 3, false);
		GamingManager.Restart();
		Assert.Equal(new[] { 0, 0, 0, 100 }, new[] { GamingManager.KilledZombiesCount, GamingManager.Score, GamingManager.Waves, GamingManager.BaseBuildingHealth });
		Assert.Equal(new[] { 0, 3 }, new[] { Mission(MissionType.KillAnyZombiesCountInOneGame), Mission(MissionType.KillAnyZombiesCountInAllGame) });
		Assert.Equal(0, AchievementManager.Instance.Achievements.Find(a => a.Type == AchievementType.KillAnyZombiesCountInOneGame).Current);
		Assert.False(GamingManager.PlayerKillsGameOver);
		World.Run(3.1f);
		Assert.Equal(0, ids.Last());
		Assert.Equal(1, GamingManager.Waves);
	}

	[Fact]
	public void FreezingStopsAndReleasesEnemiesSurvivorsAndWaveTimers()
	{
		var m = Round();
		var ids = new List<int>();
		EnemyWaveManager.DoEnemyWave += ids.Add;
		World.Run(5f);
		var e = Object.FindObjectsOfType<EnemyAIWithNavAgent>()[0];
		// A full freeze holds the enemy, the survivor and the wave timer for 12 s, so only the
		// first wave fires. Once released, both move and the second wave fires within 8.5 s.
		GamingManager.FreezeAll(true);
		var at = e.transform.position;
		var sAt = m.Survivor.transform.position;
		World.Run(12f);
		Assert.Equal(EnemyAIState.Freezing, e.AIState);
		Assert.Equal(SurvivorAIState.Freezing, m.Survivor.AIState);
		Assert.Equal(at, e.transform.position);
		Assert.Equal(sAt, m.Survivor.transform.position);
		Assert.Single(ids);
		GamingManager.FreezeAll(false);
		World.Run(1f);
		Assert.NotEqual(at, e.transform.position);
		Assert.NotEqual(sAt, m.Survivor.transform.position);
		World.Run(7.5f);
		Assert.Equal(2, ids.Count);

		// FreezeAllEnemies holds enemies and the wave timer for at least 14.5 s but not the
		// survivor; by 15.5 s the enemy moves again.
		GamingManager.FreezeAllEnemies();
		at = e.transform.position;
		sAt = m.Survivor.transform.position;
		World.Run(14.5f);
		Assert.Equal(at, e.transform.position);
		Assert.NotEqual(sAt, m.Survivor.transform.position);
		Assert.Equal(2, ids.Count);
		World.Run(1f);
		Assert.NotEqual(at, e.transform.position);
	}
}
