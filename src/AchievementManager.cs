/*
 * Tracks achievement progress across scenes and shows a message when one completes. The Instance
 * getter finds or creates one manager on first use, then runs Init, which gives every
 * AchievementModel in the list its completion callback and its saved state. The static Report
 * methods reach that instance, pick the matching incomplete models and change their Current, and
 * each model decides for itself when it is complete. Reward is separate and pays the diamond
 * reward once for a completed model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	/// <summary>
	/// Every report method searches this list and skips entries that are already complete, so a
	/// finished achievement never changes again through the manager.
	/// </summary>
	public List<AchievementModel> Achievements;

	#region Singleton
	
	protected static AchievementManager m_Instance;

	/// <summary>
	/// Static and true at start; the first read of Instance clears it, so the lookup below runs at
	/// most once and later reads return m_Instance as it is.
	/// </summary>
	public static bool mIsDirty = true;
    public static AchievementManager Instance
    {
        get
        {
			if(mIsDirty)
			{
				mIsDirty = false;
	
	            if (m_Instance == null)
	            {
	                //判断是否是在运行
	                if (Application.isPlaying)
	                {
	                    // The lookup order is an existing scene object, then a copy of the prefab
	                    // from Resources, then a new empty GameObject with the component added.
	                    m_Instance = FindObjectOfType(typeof(AchievementManager)) as AchievementManager;
	
	                    if (m_Instance == null)
	                    {
	                        GameObject singleton = Resources.Load("Achievement/AchievementManager") as GameObject;
	
	                        if(singleton == null)
	                        {
	                            m_Instance = new GameObject("AnchievementManager").AddComponent<AchievementManager>();
	                        }
	                        else 
	                        {
	                            singleton = Instantiate(singleton) as GameObject;
	                            m_Instance = singleton.GetComponent<AchievementManager>();
	                            if(m_Instance == null){
	                                m_Instance = singleton.AddComponent<AchievementManager>();
	                            }
	                        }
	                    }
	                }
	                // Init runs on whichever instance was found or built, so the models load their
	                // saved values before any report can change them.
	                m_Instance.Init();
	            }
			}

			return m_Instance;
        }
    }
	#endregion
	
	/// <summary>
	/// Awake does not set m_Instance; only the Instance getter does.
	/// </summary>
	void Awake()
	{
		// Destroys only this component on a duplicate; its GameObject stays with its own scene.
		if(m_Instance != null)
			Destroy(this);
		else
			DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Sets each model's OnComplete before calling its Init, so a completion from a later report
	/// reaches OnAchievementComplete.
	/// </summary>
	void Init()
	{
		Achievements.ForEach(a => 
		{
		    a.OnComplete = OnAchievementComplete;
			a.Init();
		});
	}

	/// <summary>
	/// Adds the diamonds once: it returns false when the model is not complete or was already
	/// rewarded, and true after it pays and marks it.
	/// </summary>
	public static bool Reward(AchievementModel reward)
	{
		if(reward.IsCompleted && reward.IsRewarded == false)
		{
	        GameController.PlusOrMinusPlayerDiamond(reward.Reward);
			reward.IsRewarded = true;
			return true;
		}
		return false;
	}

	public static void Report(AchievementType type,int countChange, string specifyName = "")
	{
		// SpecifyName must match exactly, so the default empty name reaches only models whose
		// specifyName is empty.
		var list = Instance.Achievements.FindAll(a => a.Type == type && a.SpecifyName.Equals(specifyName) && !a.IsCompleted);
		list.ForEach(m => m.Current += countChange);
	}

	public static void ReportToValue(AchievementType type,int value, string specifyName = "")
	{
		var list = Instance.Achievements.FindAll(a => a.Type == type && a.SpecifyName.Equals(specifyName) && !a.IsCompleted);
		// Sets an absolute value instead of adding to it; for example, ReportToValue(GunsCount, 5)
		// makes Current 5 whatever it was before.
		list.ForEach(m => m.Current = value);
	}

	public static void SimpleReportEnemyKills(int countChange, bool isHeadShot, string specifyName = "")
	{
        // Models counting any zombie match whatever the name; the specific-zombie types also need
        // the same SpecifyName; the headshot type matches only when isHeadShot is true.
        var list = Instance.Achievements.FindAll(a => !a.IsCompleted && (a.Type == AchievementType.KillAnyZombiesCountInInAllGame || a.Type == AchievementType.KillAnyZombiesCountInOneGame || a.Type == AchievementType.KillAnyZombiesCountInInAllGame || (a.Type == AchievementType.KillSpecifyZombiesCountInAllGame && a.SpecifyName.Equals(specifyName)) || (a.Type == AchievementType.KillSpecifyZombiesCountInOneGame && a.SpecifyName.Equals(specifyName)) || (isHeadShot && a.Type == AchievementType.HeadShotKillAnyZombiesCountInInAllGame)));
		if(list != null && list.Count > 0)
		{
			list.ForEach(m => m.Current += countChange);
		}
	}

    public static void SimpleReportSurvivorSaves(int countChange, string specifyName = "")
    {
        // Models for any survivor always match, while the specific-survivor type also needs the
        // same SpecifyName.
        var list = Instance.Achievements.FindAll(a => !a.IsCompleted && (a.Type == AchievementType.ProtectAnySurvivorsCountInAllGame || (a.Type == AchievementType.ProtectSpecifySurvivorsCountInAllGame && a.SpecifyName.Equals(specifyName))));
        if (list != null && list.Count > 0)
        {
            list.ForEach(m => m.Current += countChange);
        }
    }

	public static void ResetInOneGameMission()
	{
		// Only per-game kill counters are set back to 0, and only those not yet complete, so one
		// finished in an earlier game stays finished.
		var list =  Instance.Achievements.FindAll(a => !a.IsCompleted && (a.Type == AchievementType.KillAnyZombiesCountInOneGame || a.Type == AchievementType.KillSpecifyZombiesCountInOneGame));
		list.ForEach(b => b.Current = 0);
	}

    void OnAchievementComplete(AchievementModel model)
    {
        // The localized description is a format string that gets Target as {0} and the localized
        // SpecifyName as {1}, followed by the localized completion label.
        UIMessage.ShowDropDownMessage(string.Format(Localization.Get(model.Description), model.Target, Localization.Get(model.SpecifyName)) + " " + Localization.Get("lb-complete"), null, true);
    }
}
