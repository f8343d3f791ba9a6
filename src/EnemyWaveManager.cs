/*
 * Runs the global wave clock. Three seconds after Start it raises the static DoEnemyWave event
 * with the next wave's WaveID, then reschedules itself after that wave's Duration. A second timer
 * raises GamingManager.PassedTime by one every second. Freeze, skip, revive and restart events
 * pause, move or rerun this schedule through the shared handle.
 */
using UnityEngine;
using PathologicalGames;

public class EnemyWaveManager : MonoBehaviour
{
	private const float SceneStartDelay = 3.0f;
	
	vp_Timer.Handle timerHandler = new vp_Timer.Handle();

	public static event System.Action<int> DoEnemyWave;

	private int nextWave = 0;

	private vp_Timer.Handle handle;

	public EnemyWaveModel[] waves;

	private void Awake()
	{
		GamingManager.RestartDelegate += Restart;
	}

	void OnEnable()
	{
		GamingManager.DoFreezeEnemies += this.FreezeEnemies;
		GamingManager.FreezeAllDelegate += this.FreezeEnemies;
		
		GamingManager.SkipWaves += this.SkipWaves;
		GamingManager.ReviveDelegate += Revivie;
	}

	void OnDisable()
	{
		GamingManager.DoFreezeEnemies -= this.FreezeEnemies;
		
		GamingManager.FreezeAllDelegate -= this.FreezeEnemies;
		
		GamingManager.SkipWaves -= this.SkipWaves;
		GamingManager.ReviveDelegate -= Revivie;
	}

	void Start ()
	{
		nextWave = 0;
		float delay = SceneStartDelay;
		handle = new vp_Timer.Handle ();
		vp_Timer.In (delay, StartEnemyWave, handle);
		
		if (timerHandler.Active) {
			timerHandler.Cancel();
		}
		GamingManager.PassedTime = 0;
		// Starts one second after the first wave and repeats every second, int.MaxValue times.
		vp_Timer.In (delay + 1, () => {
			GamingManager.PassedTime++;
		}, int.MaxValue, 1, timerHandler);
	}

	private void StartEnemyWave()
	{
		EnemyWaveModel wave = waves [nextWave];
		if (wave != null && DoEnemyWave!=null) {
			DoEnemyWave(wave.WaveID);
		}
		nextWave++;

		GamingManager.AddWave (1);
		// Example with five waves: after index 4 runs, nextWave becomes 5 and drops to 3, so
		// indices 3 and 4 repeat from then on.
		if (nextWave >= waves.Length) {
			//继续刷后面2个比较难的波
			nextWave -= 2;
		}

		// The wait uses the Duration of the wave that just started.
		vp_Timer.In(wave.Duration, StartEnemyWave, handle);
	}

	private void Restart()
	{
		if (!enabled) {
			return;
		}
		handle.Cancel ();
		timerHandler.Cancel ();
		Start ();
	}

	/// <summary>
	/// The event is static and outlives this object, so every subscriber is removed here. The wave
	/// and passed-time timers outlive it too, so they are cancelled.
	/// </summary>
	private void OnDestroy()
	{
		GamingManager.RestartDelegate -= Restart;
		if (handle != null) {
			handle.Cancel ();
		}
		timerHandler.Cancel ();
		if (DoEnemyWave != null) {
			foreach (System.Action<int> temp in DoEnemyWave.GetInvocationList()) {
				DoEnemyWave -= temp;
			}
			DoEnemyWave = null;
		}
	}

	/// <summary>
	/// Pauses only the wave timer; the passed-time counter keeps running.
	/// </summary>
	private void FreezeEnemies (bool isFreeze)
	{
		handle.Paused = isFreeze;
	}

	/// <summary>
	/// Adds skipCount to the wave count, clamps nextWave to the last wave and starts that wave
	/// after half a second.
	/// </summary>
	private void SkipWaves (int skipCount)
	{
		GamingManager.AddWave (skipCount);
		nextWave += skipCount;
		if (nextWave >= waves.Length) {
			nextWave = waves.Length - 1;
		}
		handle.Cancel ();
		vp_Timer.In (0.5f, StartEnemyWave, handle);
	}
	/// <summary>
	/// Steps back one wave, never below 0, so the wave that last started runs again after half a
	/// second; for example, nextWave 3 becomes 2.
	/// </summary>
	private void Revivie(){
		handle.Cancel ();
		nextWave --;
		GamingManager.AddWave (-1);
		nextWave = Mathf.Max (0, nextWave);
		vp_Timer.In (0.5f, StartEnemyWave, handle);
	}
}
