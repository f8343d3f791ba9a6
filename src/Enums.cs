/// <summary>
/// Plain value sets for maps, scenes, missions, rewards, achievements, gun kinds, menu panels and
/// platforms, with no logic of their own.
/// </summary>
public enum GameMap { Map1, Map2, Map3, DailyMap }

public enum GameScene { UI, EmptyScene, RealStartScene }

public enum MissionType {
	KillAnyZombiesCount, KillAnyZombiesCountInOneGame, KillAnyZombiesCountInAllGame,
	KillSpecifyZombiesCountInOneGame, KillSpecifyZombiesCountInAllGame, HeadShotKillAnyZombiesCountInInAllGame,
	ProtectAnySurvivorsCountInAllGame, ProtectSpecifySurvivorsCountInAllGame, FacebookSaveSpecifyFriend
}

public enum MissionRewaryType { Coins, Diamond, Exp }

public enum AchievementType {
	KillAnyZombiesCountInOneGame, KillAnyZombiesCountInInAllGame, KillSpecifyZombiesCountInOneGame,
	KillSpecifyZombiesCountInAllGame, HeadShotKillAnyZombiesCountInInAllGame, ProtectAnySurvivorsCountInAllGame,
	ProtectSpecifySurvivorsCountInAllGame, ItemUsedCountInAllGame, GunsCount, GunXReachesTheTopLevel
}

public enum GunTypes { SniperRifle, SecondaryGun, RPG }

/// <summary>
/// The values are distinct powers of two, so panels can be OR-ed into one mask; for example,
/// CreateUserUI | Mission gives 5.
/// </summary>
public enum MainMenuPanels { CreateUserUI = 1, MenuUI = 2, Mission = 4 }

public enum Platform { Unknown, Android, Google }
