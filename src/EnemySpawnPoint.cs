/*
 * Schedules enemy spawns for one point in the scene. Awake groups the EnemyWaves entries by WaveID
 * and sorts each group by Index. Each DoEnemyWave event then queues one vp_Timer per enemy, and
 * each timer later spawns its enemy from the shared "Humanoid" pool at this transform. Pending
 * timers are kept in timerHandles, so freeze events pause them and restart, revive or skip events
 * cancel them. Subscriptions to the static events follow enable and disable.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class EnemySpawnPoint : MonoBehaviour
{
	protected SpawnPool humanoidPool;
    /// <summary>
    /// Gets the pool named "Humanoid", or creates it with dontReparent set if it does not exist
    /// yet.
    /// </summary>
    protected SpawnPool HumanoidPool
    {
        get
        {
            if (humanoidPool == null && !PoolManager.Pools.TryGetValue("Humanoid", out humanoidPool))
            {
                humanoidPool = PoolManager.Pools.Create("Humanoid");
				humanoidPool.dontReparent = true;
            }
            return humanoidPool;
        }
    }
	public EnemySpawnModel[] EnemyWaves;
	protected Transform _transform;
	protected Dictionary<int,List<EnemySpawnModel>> enemyWaveDictionary = new Dictionary<int, List<EnemySpawnModel>>();
	protected List<vp_Timer.Handle> timerHandles = new List<vp_Timer.Handle>();
	protected virtual void Awake()
	{
		_transform = transform;
		//creating dictionary
		foreach (var item in EnemyWaves) {
			List<EnemySpawnModel> list;
			if(!enemyWaveDictionary.TryGetValue(item.WaveID,out list)){
				list = new List<EnemySpawnModel> ();
				list.Add (item);
				enemyWaveDictionary.Add (item.WaveID, list);
			}else{
				list.Add (item);
			}
		}

		// Sorting by Index sets the spawn order that DoEnemyWave relies on when it accumulates
		// delays.
		foreach (var item in enemyWaveDictionary.Values) {
			item.Sort((EnemySpawnModel x,EnemySpawnModel y) => {
				return x.Index.CompareTo(y.Index);
			});
		}
	}

	void OnEnable()
	{
		GamingManager.RestartDelegate += Restart;
		EnemyWaveManager.DoEnemyWave += DoEnemyWave;
		GamingManager.DoFreezeEnemies += FreezeEnemies;
		GamingManager.FreezeAllDelegate += FreezeEnemies;
		GamingManager.SkipWaves +=SkipWaves;
		GamingManager.ReviveDelegate+=Restart;
	}

	void OnDisable()
	{
		GamingManager.RestartDelegate -= Restart;
		EnemyWaveManager.DoEnemyWave -= DoEnemyWave;
		GamingManager.DoFreezeEnemies -= FreezeEnemies;
		GamingManager.FreezeAllDelegate -= FreezeEnemies;
		GamingManager.SkipWaves -= SkipWaves;
		GamingManager.ReviveDelegate -= Restart;
	}

	void Start ()
	{
		
	}

	/// <summary>
	/// Entries with the same Index start together, and each change of Index adds the Duration of
	/// the entry just before. Example: Index 0 (Duration 5), Index 0 (Duration 3), Index 1: the
	/// first two start at delay 0 and the third at 3. A wave ID with no entries here does nothing.
	/// </summary>
	void DoEnemyWave(int waveIndex)
	{
		if (!enabled) {
			return;
		}
		List<EnemySpawnModel> spawnGroup = null;
		ClearTimerHandler ();
		if (enemyWaveDictionary.TryGetValue (waveIndex, out spawnGroup)) {
			int count = spawnGroup.Count;
			float delay = 0;
			int currentIndex = 0;
			for (int i = 0; i < count; i++) {
				if(i>0 && currentIndex != spawnGroup[i].Index){
					delay += spawnGroup[i-1].Duration;
				}
				currentIndex = spawnGroup[i].Index;
				DoEnemySpawn (delay, spawnGroup [i]);
			}
		}
	}

    /// <summary>
    /// Drops handles that are no longer active, so the list does not grow wave after wave.
    /// </summary>
    private void ClearTimerHandler()
	{
		for (int i = timerHandles.Count - 1; i >= 0; i--) {
			if(!timerHandles[i].Active){
				timerHandles.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// This method will do the enemy spawn.
	/// </summary>
	/// <param name="delay">Delay.</param>
	/// <param name="spawner">Spawner.</param>
	private void DoEnemySpawn(float delay,EnemySpawnModel spawner)
	{
		if (spawner != null) {
			for(int i = 0;i<spawner.EnemyCount;i++){
				delay += Random.Range(0.1f,spawner.Duration-0.1f);
				vp_Timer.Handle handle = new vp_Timer.Handle ();
				vp_Timer.In (delay, SpawnEnemy, spawner, handle);
				timerHandles.Add (handle);
			}
		}
	}

	protected virtual void SpawnEnemy(object data)
	{
		EnemySpawnModel spawner = data as EnemySpawnModel;
		if (spawner != null) {
			Transform enemyTransform = HumanoidPool.Spawn (spawner.Enemy, _transform.position, _transform.rotation);
			enemyTransform.name = spawner.EnemyName;
			// Leaves the spawned enemy without a parent.
			enemyTransform.parent = null;
		}
	}
	
	private void FreezeEnemies(bool isFreeze)
	{
		foreach (vp_Timer.Handle item in timerHandles) {
			item.Paused = isFreeze;
		}
	}

	private void Restart()
	{
		foreach (var item in timerHandles) {
			item.Cancel();
		}
	}

	/// <summary>
	/// Skipping waves cancels every pending spawn.
	/// </summary>
	private void SkipWaves(int skipCount)
	{
		Restart ();
	}
}
