using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// One round on a map. The scene holds one GamingManager with the map's target and patrol points;
/// everything else is static so enemies, survivors, the base and the HUD reach it directly.
/// </summary>
public class GamingManager : MonoBehaviour
{
	private const float FreezeEnemiesDuration = 15;

	public Transform EnemyRushTarget;
	public Transform SurvivorTarget;
	public Transform[] PatrolPoints;
	public GameObject GameOverEvent;

	private static GamingManager instance;
	private static FPSPlayerEventHandler player;
	private static Transform playerFPSCamera;
	private static BuildingDamageHandler baseBuilding;
	private static int charactorsCount;
	private static vp_Timer.Handle freezeEnemiesHandle = new vp_Timer.Handle();

	public static List<EnemyAIWithNavAgent> Enemies = new List<EnemyAIWithNavAgent>();
	public static List<ISurvivorAI> Survivers = new List<ISurvivorAI>();
	public static List<ExplodingItemDamageHanlder> ExplodingItems = new List<ExplodingItemDamageHanlder>();
	public static List<WaringArea> WaringAreas = new List<WaringArea>();

	public static int BaseBuildingHealth;
	public static int KilledZombiesCount;
	public static int SavedSurvivorsCount;
	public static int SavedFriendsCount;
	public static int PlayerKillSurvivorsCount;
	public static int SucceededEnemies;
	public static int Score;
	public static int CoinsAward;
	public static int ExpAward;
	public static int PassedTime;
	public static int Waves;
	public static bool isDoubleCoins;
	public static bool PlayerKillsGameOver { get; private set; }

	public static event Action RestartDelegate;
	public static event Action ReviveDelegate;
	public static event Action<bool> FreezeAllDelegate;
	public static event Action<bool> DoFreezeEnemies;
	public static event Action<int> SkipWaves;
	public static event Action<int> OnCharactorsCountChange;

	void Awake()
	{
		instance = this;
		Enemies.RemoveAll(e => e == null);
		Survivers.RemoveAll(s => (s as UnityEngine.Object) == null);
		ExplodingItems.RemoveAll(e => e == null);
		WaringAreas.RemoveAll(w => w == null);
		ResetCounters();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			player = null;
			playerFPSCamera = null;
			freezeEnemiesHandle.Cancel();
		}
	}

	public static FPSPlayerEventHandler Player
	{
		get
		{
			if (player == null)
			{
				player = FindObjectOfType(typeof(FPSPlayerEventHandler)) as FPSPlayerEventHandler;
			}
			return player;
		}
	}

	public static Transform PlayerFPSCamera
	{
		get
		{
			if (playerFPSCamera == null && Player != null)
			{
				playerFPSCamera = Player.GetComponentInChildren<FPSCamera>(true).transform;
			}
			return playerFPSCamera;
		}
	}

	/// <summary>
	/// Setting the base also fills the shared health from its MaxHealth.
	/// </summary>
	public static BuildingDamageHandler BaseBuilding
	{
		get { return baseBuilding; }
		set
		{
			baseBuilding = value;
			ResetBaseHealth();
		}
	}

	public static int CharactorsCount
	{
		get { return charactorsCount; }
		set
		{
			charactorsCount = value;
			if (OnCharactorsCountChange != null) OnCharactorsCountChange(charactorsCount);
		}
	}

	public static Vector3 EnemyRushTargetPosition
	{
		get { return instance.EnemyRushTarget.position; }
	}

	public static Vector3 SurvivorTargetPosition
	{
		get { return instance.SurvivorTarget.position; }
	}

	public static Vector3 GetRandomPatrolEmemyTargetPosition()
	{
		return instance.PatrolPoints[UnityEngine.Random.Range(0, instance.PatrolPoints.Length)].position;
	}

	/// <summary>
	/// Minutes and seconds of the round, e.g. 75 gives "01:15".
	/// </summary>
	public static string PassedTimeString
	{
		get { return string.Format("{0:00}:{1:00}", PassedTime / 60, PassedTime % 60); }
	}

	public static void AddWave(int count)
	{
		Waves += count;
	}

	public static void KilledTheZombie(string name, int coin, int exp, int score)
	{
		KilledZombiesCount++;
		CoinsAward += (GameController.DoubleCoins || isDoubleCoins) ? coin * 2 : coin;
		ExpAward += exp;
		Score += score;
	}

	public static void SavedTheSurvivor(string name)
	{
		SavedSurvivorsCount++;
	}

	public static void SavedTheFriend(string name)
	{
		SavedFriendsCount++;
	}

	/// <summary>
	/// Runs once a round: the enemies win, the game-over event plays and the revive screen opens.
	/// </summary>
	public static void GameOver()
	{
		if (PlayerKillsGameOver) return;
		PlayerKillsGameOver = true;
		foreach (EnemyAIWithNavAgent enemy in Enemies.ToArray())
		{
			enemy.EnemyWins();
		}
		if (instance != null && instance.GameOverEvent != null)
		{
			instance.GameOverEvent.SetActive(true);
		}
		if (UIController.Instance != null && UIController.Instance.StateMachine != null)
		{
			UIController.Instance.StateMachine.changeState<ReviveUIState>(true);
		}
	}

	public static void Restart()
	{
		ResetCounters();
		MissionManager.ResetInOneGameMission(GameController.CurrentPlayingMap);
		EndGameOver();
		if (RestartDelegate != null) RestartDelegate();
	}

	/// <summary>
	/// The base comes back full and the field is cleared; the wave manager replays the last wave.
	/// </summary>
	public static void Revive()
	{
		EndGameOver();
		if (ReviveDelegate != null) ReviveDelegate();
	}

	public static void FreezeAll(bool isFreeze)
	{
		if (FreezeAllDelegate != null) FreezeAllDelegate(isFreeze);
	}

	/// <summary>
	/// Freezes the enemies and their spawns for 15 s; a second use starts the 15 s again.
	/// </summary>
	public static void FreezeAllEnemies()
	{
		freezeEnemiesHandle.Cancel();
		if (DoFreezeEnemies != null) DoFreezeEnemies(true);
		vp_Timer.In(FreezeEnemiesDuration, () =>
		{
			if (DoFreezeEnemies != null) DoFreezeEnemies(false);
		}, freezeEnemiesHandle);
	}

	/// <summary>
	/// The C4 blast takes every living enemy's full health, counting each as the player's kill.
	/// </summary>
	public static void C4DamageAll()
	{
		foreach (EnemyAIWithNavAgent enemy in Enemies.ToArray())
		{
			if (enemy.isAlive)
			{
				enemy.SetExploasion();
				enemy.PlayerCauseDamage(enemy.MaxHealth);
			}
		}
	}

	public static void DoSkipWaves(int count)
	{
		if (SkipWaves != null) SkipWaves(count);
	}

	public static void HideGamingUI()
	{
		GamingUIState ui = GamingUI;
		if (ui != null) UIPanelSwitcher.AlphaHide(ui.gameObject);
	}

	/// <summary>
	/// Shows the HUD again only while it is the current screen.
	/// </summary>
	public static void ShowGamingUI()
	{
		GamingUIState ui = GamingUI;
		if (ui != null && ui.isActived) UIPanelSwitcher.AlphaShow(ui.gameObject, 0);
	}

	private static GamingUIState GamingUI
	{
		get { return UIController.Instance == null ? null : UIController.Instance.GetComponentInChildren<GamingUIState>(true); }
	}

	private static void ResetCounters()
	{
		KilledZombiesCount = 0;
		SavedSurvivorsCount = 0;
		SavedFriendsCount = 0;
		PlayerKillSurvivorsCount = 0;
		SucceededEnemies = 0;
		Score = 0;
		CoinsAward = 0;
		ExpAward = 0;
		Waves = 0;
		isDoubleCoins = false;
		PlayerKillsGameOver = false;
	}

	private static void ResetBaseHealth()
	{
		if (baseBuilding != null) BaseBuildingHealth = (int)baseBuilding.MaxHealth;
	}

	/// <summary>
	/// Fills the base, stops a running freeze and takes the pooled enemies off the field.
	/// </summary>
	private static void EndGameOver()
	{
		PlayerKillsGameOver = false;
		ResetBaseHealth();
		if (freezeEnemiesHandle.Active) freezeEnemiesHandle.Execute();
		if (instance != null && instance.GameOverEvent != null)
		{
			instance.GameOverEvent.SetActive(false);
		}
		SpawnPool pool;
		if (PoolManager.Pools.TryGetValue("Humanoid", out pool))
		{
			foreach (EnemyAIWithNavAgent enemy in Enemies.ToArray())
			{
				if (pool.IsSpawned(enemy.transform)) pool.Despawn(enemy.transform);
			}
		}
	}
}
