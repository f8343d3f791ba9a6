/*
 * Static access to the player's best score, total zombie kills and purchased guns, stored on the
 * one PlayerInfo component that Singleton<PlayerInfo> returns. Every setter saves the new value
 * and reports it to a leaderboard, and PurchasedGuns also pushes the count into the gun
 * achievements. Getters return 0 and setters do nothing when no instance exists. Awake keeps only
 * the singleton's GameObject across scenes and loads the saved values into its fields.
 */
using UnityEngine;

/// <summary>
/// 玩家数据工具类
/// </summary>
public class PlayerInfo : MonoBehaviour 
{
	/// <summary>
	/// 更改分数运算
	/// </summary>
	public static int  BestScores
	{
		get
		{
			if(Singleton<PlayerInfo>.Instance != null)
				return Singleton<PlayerInfo>.Instance.bestScores;
			return 0;
		}
		set
		{
			if(Singleton<PlayerInfo>.Instance != null)
			{
				// The best score only rises: with 100 stored, setting 80 is ignored and setting
				// 120 saves and reports 120.
				if(Singleton<PlayerInfo>.Instance.bestScores < value)
				{
					Singleton<PlayerInfo>.Instance.bestScores = value;
					xDataPrefs.Set ("PlayerInfo", "BestScores", Singleton<PlayerInfo>.Instance.bestScores);
					Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_LEADERBOARD_ID_BEST_SCORES",Singleton<PlayerInfo>.Instance.bestScores);
				}
			}
		}
	}

	public static int ZombiesKilledInTotal
	{
		get
		{
			if(Singleton<PlayerInfo>.Instance != null)
				return Singleton<PlayerInfo>.Instance.zombiesKilledInTotal;
			return 0;
		}
		set
		{
			if(Singleton<PlayerInfo>.Instance != null)
			{
				// Always overwrites, so callers pass the new total rather than an increment.
				Singleton<PlayerInfo>.Instance.zombiesKilledInTotal = value;
				xDataPrefs.Set ("PlayerInfo", "ZombiesKilledInTotal", Singleton<PlayerInfo>.Instance.zombiesKilledInTotal);
				Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_LEADERBOARD_ID_ZOMBIES_KILLED",Singleton<PlayerInfo>.Instance.zombiesKilledInTotal);
			}
		}
	}

	public static int PurchasedGuns
	{
		get
		{
			if(Singleton<PlayerInfo>.Instance != null)
				return Singleton<PlayerInfo>.Instance.purchasedGuns;
			return 0;
		}
		set
		{
			if(Singleton<PlayerInfo>.Instance != null)
			{
				Singleton<PlayerInfo>.Instance.purchasedGuns = value;
				xDataPrefs.Set ("PlayerInfo", "PurchasedGuns", Singleton<PlayerInfo>.Instance.purchasedGuns);
				// The empty name matches only gun-count achievements whose specifyName is empty.
				AchievementManager.ReportToValue(AchievementType.GunsCount,value,string.Empty);
				Singleton<SocialController>.Instance.ReportLeaderBoardScores("YOUR_LEADERBOARD_ID_PURCHASED_GUNS",Singleton<PlayerInfo>.Instance.purchasedGuns);
			}
		}
	}
	#region 玩家数据
	
	int bestScores = 0;
    int zombiesKilledInTotal = 0;
	/// <summary>
	/// Two guns is also the default when nothing is saved, as Init shows.
	/// </summary>
	int purchasedGuns = 2;
	
	#endregion
	
	void Awake () 
	{
        PlayerInfo instance = Singleton<PlayerInfo>.Instance;

		// A second PlayerInfo removes its whole GameObject, not just the component.
		if(instance != this)
		{
			Destroy(gameObject);
			return ;
		}
		
		DontDestroyOnLoad(gameObject);

		Init();
	}
	
	void Init()
	{
		bestScores = xDataPrefs.Get ("PlayerInfo", "BestScores", 0);
        zombiesKilledInTotal = xDataPrefs.Get ("PlayerInfo", "ZombiesKilledInTotal", 0);
		purchasedGuns = xDataPrefs.Get ("PlayerInfo", "PurchasedGuns", 2);
	}
}
