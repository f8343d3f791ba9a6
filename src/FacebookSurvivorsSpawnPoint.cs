/*
 * Spawn point that builds its EnemyWaves at runtime from the current map's Facebook missions,
 * before the base Awake groups them. Each mission gets one entry with a random wave from 0 to 4,
 * one enemy, an Index equal to its position and a random Duration of up to 30 seconds. Each entry
 * maps back to its mission, so SpawnEnemy can name the spawned enemy after the mission and pass on
 * its Facebook name.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class FacebookSurvivorsSpawnPoint : EnemySpawnPoint
{
	private const int FACEBOOK_SURVIVOR_WAVE_MAX = 5;
	private List<FacebookMissionModel> missions;
	public List<FacebookMissionModel> Missions {
		set {
			missions = value;
		}

		get {
			return missions;
		}
	}

	Dictionary<EnemySpawnModel,FacebookMissionModel> spawnMissions = new Dictionary<EnemySpawnModel, FacebookMissionModel>();

	protected override void Awake ()
	{
		missions = MissionManager.GetGameMapFacebookMissions (GameController.CurrentPlayingMap);
		// With no missions, the component removes itself and skips the base setup.
		if (missions == null) {
			Destroy(this);
			return; 
		}
		int mission_length = missions.Count;
		EnemyWaves = new EnemySpawnModel[mission_length];
		for (int i = 0; i < mission_length; i++)
		{
			EnemySpawnModel spawn = new EnemySpawnModel();
			spawn.WaveID = Random.Range (0, FACEBOOK_SURVIVOR_WAVE_MAX);
			spawn.EnemyCount = 1;
			spawn.EnemyName = "n111";
			spawn.Index = i;
			spawn.Duration = Random.Range(0f, 30f);
			EnemyWaves[i]=spawn;
			spawnMissions.Add (spawn,Missions[i]);
		}
		base.Awake ();
	}

	protected override void SpawnEnemy (object data)
	{
		EnemySpawnModel spawner = data as EnemySpawnModel;
		if (spawner != null) {
			Transform enemyTransform = HumanoidPool.Spawn (spawner.Enemy, _transform.position, _transform.rotation);
			enemyTransform.name = spawnMissions[spawner].SpecifyName;
			// DontRequireReceiver lets the message go unanswered when no component handles
			// SetFacebookName.
			enemyTransform.SendMessage ("SetFacebookName", spawnMissions [spawner].FacebookName, SendMessageOptions.DontRequireReceiver);
			enemyTransform.parent = null;
		}
	}
}
