using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class World
{
	public static readonly MissionType[] DefaultMissionTypes = { MissionType.KillAnyZombiesCountInAllGame, MissionType.KillAnyZombiesCountInOneGame, MissionType.ProtectAnySurvivorsCountInAllGame };

	public static MissionManager Missions(params MissionType[] types) => Missions("Zombie", "Survivor", types);

	// The Resources prefabs "Missions/MissionManager" and "Achievement/AchievementManager" as the game loads them, and the live MissionManager made
	// from the first. Every map (daily map too) gets one mission of each type (default: the three above, all shown); missions i of a map reward
	// coins, diamonds, exp in turn (100/200/300 a step), targets 10/20/40, skip price 50/100/150, description "lb-missions-<type>", specify names
	// enemy/survivor. One achievement of each AchievementType but GunXReachesTheTopLevel: target 10, 5 diamonds, id "ach-<type>".
	public static MissionManager Missions(string enemy, string survivor, params MissionType[] types)
	{
		if(types.Length == 0) types = DefaultMissionTypes;
		var db = new List<MissionModel>();
		foreach(GameMap map in Enum.GetValues(typeof(GameMap)))
			for(int i = 0; i < types.Length; i++)
				db.Add(new MissionModel { map = map, type = types[i], rewardType = (MissionRewaryType)(i % 3), description = "lb-missions-" + types[i],
					specifyName = types[i].ToString().Contains("Specify") ? (types[i] < MissionType.HeadShotKillAnyZombiesCountInInAllGame ? enemy : survivor) : "",
					rewards = new[] { 100, 200, 300 }, targets = new[] { 10, 20, 40 }, skipPrice = new[] { 50, 100, 150 } });
		var mp = Host.NewPrefab("MissionManager");
		mp.AddComponent<MissionManager>().MissionsDatabase = db;
		Host.RegisterResource("Missions/MissionManager", mp);
		var ap = Host.NewPrefab("AchievementManager");
		ap.AddComponent<AchievementManager>().Achievements = Enum.GetValues(typeof(AchievementType)).Cast<AchievementType>()
			.Where(t => t != AchievementType.GunXReachesTheTopLevel)
			.Select(t => new AchievementModel { type = t, target = 10, reward = 5, description = "lb-achievements-" + t, androidAchievementId = "ach-" + t,
				specifyName = t.ToString().Contains("Specify") ? (t < AchievementType.ProtectAnySurvivorsCountInAllGame ? enemy : survivor) : "" }).ToList();
		Host.RegisterResource("Achievement/AchievementManager", ap);
		MissionManager.mIsDirty = AchievementManager.mIsDirty = true;
		return MissionManager.Instance;
	}
}
