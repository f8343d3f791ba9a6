/*
 * Holds one achievement's settings and persisted progress. Setting Current saves the value under a
 * key made from Type and SpecifyName, marks the achievement complete once it reaches Target, and
 * then calls OnComplete and reports to the social controller. Init reads the saved values straight
 * into the fields, so loading triggers no callbacks and no saves.
 */
using System;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 成就数据类
/// </summary>
[Serializable]
public class AchievementModel
{
    public AchievementType type;

	public int target;

	public int reward;

	public string description;

    public string androidAchievementId = string.Empty;

	public string achievementIcon = string.Empty;

	/// <summary>
	/// 适用于杀死指定僵尸和消灭指定枪支
	/// </summary>
	public string specifyName = string.Empty;
	
	public string AchievementId
	{
		get
		{
            return AndroidAchievementId;
		}
	}
	
	public string AndroidAchievementId
	{
		get
		{
			return androidAchievementId;
		}
		set
		{
			androidAchievementId = value;
		}
	}

	public string AchievementIcon
	{
		get
		{
			return achievementIcon;
		}
		set
		{
			achievementIcon = value;
		}
	}


	public AchievementType Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public int Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public int Reward
	{
		get
		{
			return reward;
		}
		set
		{
			reward = value;
		}
	}

	public string SpecifyName
	{
		get
		{
			return specifyName;
		}
		set
		{
			specifyName = value;
		}
	}

	[NonSerialized]
	private int current = -1;
    public int Current
	{
	    get
	    {
	        return current;
	    }
		set
		{
			// Writing the same value again does nothing, so it neither saves nor fires again.
			if (current != value)
			{
				current = value;
				if (current >= Target)
				{
					// Completion fires only on the change from incomplete to complete; a value
					// that drops below Target clears IsCompleted, so reaching Target again fires
					// once more.
					if(!IsCompleted) {
						IsCompleted = true;
						if (OnComplete != null)
						OnComplete(this);
						if (!string.IsNullOrEmpty(AchievementId)) 
							Singleton<SocialController>.Instance.ReportAchievementCompleted(AchievementId);
					}
				}
				else
				{
					IsCompleted = false;
				}

				// Two models with the same Type and SpecifyName share one Key, so they read and
				// write the same saved entries.
				xDataPrefs.Set("Achievements", Key + "Current", current);
			}
		}
	}
	
	public float Progress
	{
		get
		{
			// For example, Current 5 with Target 20 gives 0.25.
			return (float) Current / (float) Target;
		}
	}

	public Action<AchievementModel> OnComplete;

    public IAchievement Achievement { get; set; }

    private bool isCompleted = false;
	public bool IsCompleted
	{
		get
		{
			return isCompleted;
		}
		// Only the Current setter changes this value from outside Init.
		private set 
		{
			if (isCompleted != value)
			{
				isCompleted = value;
				xDataPrefs.Set("Achievements", Key + "IsCompleted", isCompleted);
			}
		}
	}

    private bool isRewarded = false;
	public bool IsRewarded
	{
		get
		{
			return isRewarded;
		}
		set 
		{
			if (isRewarded != value)
			{
				isRewarded = value;
				xDataPrefs.Set("Achievements", Key + "IsRewarded", isRewarded);
			}
		}
	}

	private string Key
	{
		get { return Type.ToString() + SpecifyName;}
	}

	/// <summary>
	/// Outside play mode nothing is loaded, so current stays -1.
	/// </summary>
	public void Init()
	{
	    if (UnityEngine.Application.isPlaying)
	    {
	        isRewarded = xDataPrefs.Get("Achievements", Key + "IsRewarded", false);
	        isCompleted = xDataPrefs.Get("Achievements", Key + "IsCompleted", false);
	        current = xDataPrefs.Get("Achievements", Key + "Current", 0);
	    }
	}

	public string Description 
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}
}
