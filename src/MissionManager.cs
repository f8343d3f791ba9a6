/*
 * Groups the serialized MissionsDatabase by map and keeps MapMissionsCount missions active per
 * map, drawn from a per-map queue filled by RandomList. Completing or skipping a mission moves it
 * to its next step and puts a newly drawn mission in its slot. The Report methods add progress to
 * a map's active missions. MissionModel saves step, progress and active flag to xDataPrefs.
 * Facebook friend missions live in a separate list, rebuilt from a saved id list and dropped when
 * completed. Instance finds or creates the manager and runs Init on the first access that assigns
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Number of missions kept active per map; InitActivedMapMissions tops up or trims each map's
    /// list to this size.
    /// </summary>
    public int MapMissionsCount = 3;

    protected static MissionManager m_Instance;
    /// <summary>
    /// Static and shared by every instance; while true, the next Instance read repeats the lookup.
    /// </summary>
    public static bool mIsDirty = true;

    /// <summary>
    /// Lookup order: an existing MissionManager in the scene, then an instance of the Resources
    /// prefab "Missions/MissionManager" (with a component added if it lacks one), then a new empty
    /// GameObject.
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            if (mIsDirty)
            {
                // Cleared first, so later reads return the cached m_Instance without searching
                // until SetDirty(true) is called.
                mIsDirty = false;

                if (m_Instance == null)
                {
                    if (Application.isPlaying)
                    {
                        m_Instance = GameObject.FindObjectOfType(typeof(MissionManager)) as MissionManager;

                        if (m_Instance == null)
                        {
                            GameObject go = Resources.Load("Missions/MissionManager") as GameObject;
                            if (go == null)
                            {
                                go = new GameObject("MissionManager");
                                m_Instance = go.AddComponent<MissionManager>();
                            }
                            else
                            {
                                go = GameObject.Instantiate(go) as GameObject;
                                m_Instance = go.GetComponent<MissionManager>();
                                if (m_Instance == null)
                                {
                                    m_Instance = go.AddComponent<MissionManager>();
                                }
                            }
                        }
                    }

                    // Init runs only on the access that assigned m_Instance here; a dirty read
                    // with an instance already cached skips it.
                    m_Instance.Init();
                }
            }

            return m_Instance;
        }
    }

    #region Init

    //store all of the game mission
    public List<MissionModel> MissionsDatabase;

    //store the missions base on map
    private Dictionary<GameMap, List<MissionModel>> mapMissions = new Dictionary<GameMap, List<MissionModel>>();

    /// <summary>
    /// Per map, the missions waiting to be activated, in the order RandomList gave them; entries
    /// may become active while still queued.
    /// </summary>
    private Dictionary<GameMap, Queue<MissionModel>> mapMissionsQueue = new Dictionary<GameMap, Queue<MissionModel>>();

    /// <summary>
    /// Per map, the missions shown to the player; null until InitActivedMapMissions builds it.
    /// </summary>
    private Dictionary<GameMap, List<MissionModel>> activedMapMissions = null;

    private List<FacebookMissionModel> facebookMissions = new List<FacebookMissionModel>();
    /// <summary>
    /// Saved strings of the form id + "_%Face!A@Book%_" + name, one per friend mission.
    /// </summary>
    private SerializableList<string> facebookIds = new SerializableList<string>();

    /// <summary>
    /// Order matters: queues are built from mapMissions, and active lists are drawn from those
    /// queues. Facebook missions depend on neither.
    /// </summary>
    private void Init()
    {
        InitMapMissions();

        InitMapMissionsQueue();

        InitActivedMapMissions();

        InitFacebookMissions();
    }

    private void InitMapMissions()
    {
        foreach (var m in MissionsDatabase)
        {
            // Init restores saved step, progress and active flag before OnComplete is attached, so
            // progress loaded at or past its target does not go through OnMissionComplete.
            m.Init();
            m.OnComplete = OnMissionComplete;

            if (mapMissions.ContainsKey(m.map))
            {
                mapMissions[m.map].Add(m);
            }
            else
            {
                var mislist = new List<MissionModel>() { m };
                mapMissions.Add(m.map, mislist);
            }
        }
    }

    #region Mission Queue

    private void InitMapMissionsQueue()
    {
        foreach (var pair in mapMissions)
        {
            RandomRenewMissionsQueue(pair.Key);
        }
    }

    /// <summary>
    /// Appends to an existing queue rather than replacing it, adding only missions that are
    /// inactive and not FacebookSaveSpecifyFriend.
    /// </summary>
    private void RandomRenewMissionsQueue(GameMap key)
    {
        var mList = mapMissions[key];
        if (mList != null)
        {
            Queue<MissionModel> missionQueue = null;

            if (!mapMissionsQueue.ContainsKey(key))
            {
                missionQueue = new Queue<MissionModel>();//创建一个新的队列
            }
            else
            {
                missionQueue = mapMissionsQueue[key];//如果已经存在队列，则取出来循环添加
            }

            var randomList = mList.RandomList(mm => !mm.Active && mm.Type != MissionType.FacebookSaveSpecifyFriend);
            foreach (var m in randomList)
            {
                missionQueue.Enqueue(m);
            }

            // A new queue is registered only after it is filled; an existing one was filled in
            // place.
            if (!mapMissionsQueue.ContainsKey(key)) mapMissionsQueue.Add(key, missionQueue);
        }
    }

    /// <summary>
    /// Dequeues until it finds an inactive mission, dropping active ones, then marks it active.
    /// Example: queue [A active, B inactive] drops A and returns B. The map needs at least one
    /// inactive non-Facebook mission; otherwise the refilled queue stays empty and Dequeue throws
    /// InvalidOperationException.
    /// </summary>
    private MissionModel GetANewMission(GameMap key)
    {
        if (mapMissionsQueue[key].Count == 0) RandomRenewMissionsQueue(key);

        var new_Mission = mapMissionsQueue[key].Dequeue();
        if (new_Mission.Active)
        {
            return GetANewMission(key);
        }
        else
        {
            new_Mission.Active = true;
            return new_Mission;
        }
    }

    #endregion

    /// <summary>
    /// Starts each map from the missions saved as active, then draws from the queue or trims until
    /// the list holds exactly MapMissionsCount. Example with 3: two saved actives get one more
    /// drawn; five are cut back to the first three.
    /// </summary>
    private void InitActivedMapMissions()
    {
        activedMapMissions = new Dictionary<GameMap, List<MissionModel>>();
        foreach (var pair in mapMissions)
        {
            var actives = pair.Value.FindAll(m => m.Active && m.Type != MissionType.FacebookSaveSpecifyFriend);
            while (true)
            {
                if (actives.Count < MapMissionsCount)
                {
                    var toAct = GetANewMission(pair.Key);
                    toAct.Active = true;
                    actives.Add(toAct);
                }
                else if (actives.Count > MapMissionsCount)
                {
                    // Removing at index MapMissionsCount drops the first surplus entry, so the
                    // earliest missions in database order stay.
                    actives.RemoveAt(MapMissionsCount);
                }
                else
                {
                    break;
                }
            }

            activedMapMissions.Add(pair.Key, actives);
        }
    }

    /// <summary>
    /// 保证不销毁，以便保存游戏数据信息
    /// </summary>
    void Awake()
    {
        // A duplicate component is destroyed, and its GameObject stays with its own scene.
        if (m_Instance != null) Destroy(this);
        else DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region Select Page

    /// <summary>
    /// Only changes the static flag; a repeated lookup runs Init again only if no instance is
    /// cached.
    /// </summary>
    public void SetDirty(bool dirty)
    {
        mIsDirty = dirty;
    }

    /// <summary>
    /// Builds the active lists on first use; a map with no missions in the database has no entry
    /// and throws KeyNotFoundException.
    /// </summary>
    public List<MissionModel> this[GameMap map]
    {
        get
        {
            if (activedMapMissions == null) InitActivedMapMissions();
            return activedMapMissions[map];
        }
    }

	#endregion

    /// <summary>
    /// 跳过当前步骤，并生成一个新的任务
    /// </summary>
    /// <param name="toSkip"></param>
    /// <returns></returns>
    public static MissionModel Skip(MissionModel toSkip,out bool success)
    {
        // Cash is taken only when the player can afford the current step's skip price; otherwise
        // success is false and the same mission comes back unchanged.
        if(GameController.PlayerCash >= (ulong)toSkip.CurrentSkipPrice)
        {
            GameController.PlusOrMinusPlayerCash(-toSkip.CurrentSkipPrice);
            success = true;

            // The order matters. An empty queue is refilled while the mission is still active; then
            // the mission is marked inactive and moved to its next step, which resets its progress,
            // before a replacement is drawn. That way it can be queued again later and is drawn as
            // its own replacement only when no other mission of the map is waiting.
            if (Instance.mapMissionsQueue[toSkip.Map].Count == 0) Instance.RandomRenewMissionsQueue(toSkip.Map);
            toSkip.Active = false;
            // The CurrentStep setter wraps past the last target to 0 and clears progress; with
            // three targets, step 2 becomes 0.
            toSkip.CurrentStep += 1;

            var newMission = Instance.GetANewMission(toSkip.Map);

            // The replacement takes the skipped mission's position in the active list, so the
            // other missions keep their places.
            ReplaceMissionAt(toSkip, newMission);

            return newMission;
        } 
        else
        {
            success = false;
            return toSkip;
        }
    }

    /// <summary>
    /// 当任务完成时，领取奖励，并替换成下一步任务
    /// </summary>
    /// <param name="toComplete"></param>
    public static MissionModel Complete(MissionModel toComplete)
    {
        // The reward is read before CurrentStep advances, so it belongs to the step just finished;
        // a RewardType outside the three cases grants nothing.
        switch (toComplete.RewardType)
        {
            case MissionRewaryType.Coins: GameController.PlusOrMinusPlayerCash(toComplete.CurrentReward); break;
            case MissionRewaryType.Diamond: GameController.PlusOrMinusPlayerDiamond(toComplete.CurrentReward); break;
            case MissionRewaryType.Exp: GameController.PlusPlayerExp(toComplete.CurrentReward); break;
        }

        toComplete.Active = false;
        toComplete.CurrentStep += 1;

        // Unlike Skip, an empty queue is refilled here after the mission is already inactive, so
        // the just-completed mission may be drawn right back.
        var newMission = Instance.GetANewMission(toComplete.Map);

        ReplaceMissionAt(toComplete, newMission);

        return newMission;
    }

    /// <summary>
    /// 替换当前任务为任一新的任务
    /// 保证玩家看到的任务为3（MapMissionsCount）个
    /// </summary>
    /// <param name="orginal">当前替换的任务</param>
    /// <param name="toReplace">替换成功的任务</param>
    private static void ReplaceMissionAt(MissionModel orginal, MissionModel toReplace)
    {
        // orginal must be in its map's active list; otherwise IndexOf returns -1 and Insert throws
        // ArgumentOutOfRangeException.
        int index = Instance.activedMapMissions[orginal.Map].IndexOf(orginal);
        Instance.activedMapMissions[orginal.Map].Remove(orginal);

        Instance.activedMapMissions[orginal.Map].Insert(index, toReplace);
    }

    /// <summary>
    /// 向任务添加完成进度
    /// </summary>
    /// <param name="map">任务所在地图</param>
    /// <param name="type">任务的类型</param>
    /// <param name="countChange">改变的数量，正数为加</param>
    public static void Report(GameMap map, MissionType type, int countChange, string specifyName ="")
    {
        // Only the first incomplete match is updated; the default "" matches missions whose
        // SpecifyName is empty. A negative countChange lowers progress, and the Current setter
        // handles completion.
        var mission = Instance[map].Find(a => !a.IsCompleted && a.Type == type && a.SpecifyName.Equals(specifyName));
        if (mission != null) mission.Current += countChange;
    }

    /// <summary>
    /// 向任务添加完成进度
    /// </summary>
    /// <param name="map">任务所在地图</param>
    /// <param name="countChange">改变的数量，正数为加</param>
    public static void SimpleReportEnemyKills(GameMap map, int countChange, bool isHeadShot, string specifyName = "")
    {
        // && binds tighter than ||, so the name check applies only to the two Specify types and
        // isHeadShot gates only the headshot type; every other listed type counts any kill.
        var missions = Instance[map].FindAll(a => !a.IsCompleted
                                                && (a.Type == MissionType.KillAnyZombiesCount
                                                || a.Type == MissionType.KillAnyZombiesCountInOneGame
                                                || a.Type == MissionType.KillAnyZombiesCountInAllGame
                                                || a.Type == MissionType.KillSpecifyZombiesCountInAllGame && a.SpecifyName.Equals(specifyName)
                                                || a.Type == MissionType.KillSpecifyZombiesCountInOneGame && a.SpecifyName.Equals(specifyName)
                                                || isHeadShot && a.Type == MissionType.HeadShotKillAnyZombiesCountInInAllGame));
        if(missions != null && missions.Count > 0)
        {
            missions.ForEach(mm => mm.Current += countChange);
        }

        // Achievements get the report even when no mission matched.
        AchievementManager.SimpleReportEnemyKills(countChange, isHeadShot, specifyName);
    }

    public static void SimpleReportSurvivorSaves(GameMap map, int countChange, string specifyName = "")
    {
        // Any-survivor missions count every save; specify missions count only saves whose name
        // matches.
        var missions = Instance[map].FindAll(a => !a.IsCompleted && (a.Type == MissionType.ProtectAnySurvivorsCountInAllGame || a.Type == MissionType.ProtectSpecifySurvivorsCountInAllGame && a.SpecifyName.Equals(specifyName)));
        if (missions != null && missions.Count > 0)
        {
            missions.ForEach(mm => mm.Current += countChange);
        }

        AchievementManager.SimpleReportSurvivorSaves(countChange, specifyName);
    }

    public static void ResetInOneGameMission(GameMap map)
    {
        // Only incomplete one-game kill missions are zeroed; a completed one keeps its progress,
        // and zeroing is saved through the Current setter.
        var missions = Instance[map].FindAll(a => !a.IsCompleted && ( a.Type == MissionType.KillAnyZombiesCountInOneGame || a.Type == MissionType.KillSpecifyZombiesCountInOneGame));
        missions.ForEach(b => b.Current = 0);

        AchievementManager.ResetInOneGameMission();
    }

    #region FacebookMissions

    private void InitFacebookMissions()
    {
        // Reads the saved list into facebookIds; the null check covers a missing entry.
        xDataPrefs.GetClassInstance<SerializableList<string>>("FacebookMissions", ref facebookIds);
        if (facebookIds == null) facebookIds = new SerializableList<string>();
        foreach (var str in facebookIds)
        {
            var result = SplitByString(str, "_%Face!A@Book%_");
            if (result != null && result.Length >= 2)
            {
                // NewFacebookMission goes through Instance; here m_Instance is already assigned
                // and mIsDirty cleared, so it returns the manager being initialized. The idname
                // already in facebookIds is not added again.
                NewFacebookMission(result[0], result[1]);
            }
        }
        // Writes the list back under the same key, including when it was just created empty.
        xDataPrefs.SetClassInstance<SerializableList<string>>("FacebookMissions", facebookIds);
    }

    /// <summary>
    /// Splits on every occurrence of split. Example: "x_%Face!A@Book%_y" finds one match at 1, so
    /// final has 2 slots: "x" and the text after the 15-character separator, "y". Without a match
    /// the result is the whole string alone, and an empty string gives [""], which the caller
    /// skips. split must be non-empty, or offset never advances.
    /// </summary>
    private string[] SplitByString(string testString, string split)
    {
        int offset = 0, index = 0;
        // Each match advances offset by at least one character, so there can be no more than
        // Length matches, and Length + 1 slots are enough.
        int[] index_array = new int[testString.Length + 1];
        while (offset < testString.Length)
        {
            int indexOf = testString.IndexOf(split, offset);
            if (indexOf != -1)
            {
                index_array[index++] = indexOf;
                offset = (indexOf + split.Length);
            }
            else
            {
                offset = testString.Length;
            }
        }
        string[] final = new string[index + 1];
        if(index == 0) 
        {  
            final[0] = testString;
        }
        else 
        {
            index--;
            final[0] = testString.Substring(0, index_array[0]);
            for (int i = 0; i < index; i++)
            {
                final[i + 1] = testString.Substring((index_array[i] + split.Length), (index_array[i + 1] - index_array[i] - split.Length));  
            }
            // The last piece runs from after the final separator to the end and is empty when the
            // string ends with a separator.
            final[index + 1] = testString.Substring((index_array[index] + split.Length));
        }
        return final;
    }

    /// <summary>
    /// 添加一个facebook任务
    /// 如果当前列表中包含由指定的facebookId生成的任务，则添加任务所需要的进度
    /// </summary>
    /// <param name="facebookId"></param>
    public static void NewFacebookMission(string facebookId, string facebookName)
    {
        // Friend missions are keyed by facebook id in SpecifyName; a repeat id adds to Count
        // instead of adding a second mission.
        var exsited = Instance.facebookMissions.Find(fMission => string.Equals(facebookId, fMission.SpecifyName));
        if (exsited == null)
        {
            var newFbMission = new FacebookMissionModel()
            {
                map = GameController.RandomGameMap(),
                type = MissionType.FacebookSaveSpecifyFriend,
                specifyName = facebookId,
                FacebookName = facebookName,

                OnComplete = Instance.OnMissionComplete
            };
            Instance.facebookMissions.Add(newFbMission);

            // Built with the same separator SplitByString reads back; OnMissionComplete removes
            // exactly this string, so the name must not change in between.
            string idname = facebookId + "_%Face!A@Book%_" + facebookName;
            if (!Instance.facebookIds.Contains(idname)) Instance.facebookIds.Add(idname);
        }
        else
        {
            exsited.Count += 1;
        }
    }

    public static List<FacebookMissionModel> GetGameMapFacebookMissions(GameMap map)
    {
        // DailyMap gets null rather than an empty list, so callers must check for it.
        if (map == GameMap.DailyMap) return null;

        return Instance.facebookMissions.FindAll(fMission => fMission.Map == map);
    }

    public static void ReportFacebookFriendSaved(string facebookId)
    {
        var exsited = Instance.facebookMissions.Find(obj => string.Equals(facebookId, obj.SpecifyName));

        if (exsited != null)
        {
            // Only sets IsCompleted; an unknown id is ignored.
            exsited.IsCompleted = true;
        }
    }

    #endregion

    /// <summary>
    /// MissionModel completions only show a message. Friend-mission completions also remove the
    /// friend from memory and from the saved id list, which xDataPrefs holds since
    /// InitFacebookMissions and writes out at every SaveAll.
    /// </summary>
    private void OnMissionComplete(BaseMissionModel bModel)
    {
        var model = bModel as MissionModel;
        if (model != null)
        {
            // Description is a localized format string filled with the step target and the
            // localized SpecifyName.
            UIMessage.ShowDropDownMessage(string.Format(Localization.Get(model.Description), model.CurrentTarget, Localization.Get(model.SpecifyName)) + " " + Localization.Get("lb-complete"), null, true);
        }
        else
        {
            var fmodel = bModel as FacebookMissionModel;
            UIMessage.ShowDropDownMessage(string.Format(Localization.Get("lb-missions-protectfriend"),fmodel.FacebookName), null, true);

            facebookMissions.Remove(fmodel);
            // Removing the saved string means the friend mission is not rebuilt on the next
            // InitFacebookMissions.
            facebookIds.Remove(fmodel.SpecifyName + "_%Face!A@Book%_" + fmodel.FacebookName);
        }
    }

	void OnDisable()
	{
	}
}

#region MissionModel

/// <summary>
/// 任务（成就）的结构，
/// 可以一次完成多个目标，不支持列表，需要转换为json的时候有问题
/// </summary>
[System.Serializable]
public class MissionModel : BaseMissionModel
{
    public string missionIcon = string.Empty;
    public string description = string.Empty;

    /// <summary>
    /// rewards and skipPrice are indexed by the same step as targets, so each needs at least
    /// Targets.Length entries.
    /// </summary>
    public int[] rewards;//每个阶段的奖励的数量，使用int[]存贮

    public int[] targets;//每个阶段的目标

    private int current = 0;//当前的进度

    public int[] skipPrice;//每个阶段的跳过价格

    private int currentStep;//当前的阶段

    private bool active;//本任务是否激活

    public MissionModel()
    {
    }

    /// <summary>
    /// When set to a different value, reaching CurrentTarget marks the mission complete and fires
    /// OnComplete once; going back below clears it. Example with target 10: 9→10 fires, 10→12 does
    /// not, 12→0 clears. Every change is saved.
    /// </summary>
    public int Current
    {
        get { return current; }
        set
        {
            if (current != value)
            {
                current = value;

                if (current >= CurrentTarget)
                {
                    if(!isCompleted)
                    {
                        isCompleted = true;
                        if (OnComplete != null) OnComplete(this);
                    }
                }
                else
                {
                    isCompleted = false;
                }

                xDataPrefs.Set("Missions", Key + "Current", current);
            }
        }
    }

    /// <summary>
    /// After wrapping, progress is zeroed and isCompleted is cleared after that, so the new step
    /// starts incomplete even if the Current setter had marked it.
    /// </summary>
    public int CurrentStep
    {
        get { return currentStep; }
        set
        {
            if (currentStep != value)
            {
                currentStep = value;
                if (currentStep >= Targets.Length)
                {
                    currentStep = 0;
                }
                Current = 0;

                isCompleted = false;

                xDataPrefs.Set("Missions", Key + "CurrentStep", currentStep);
            }
        }
    }

    public bool Active
    {
        get { return active; }
        set
        {
            if (active != value)
            {
                active = value;
                xDataPrefs.Set("Missions", Key + "Active", active);
            }
        }
    }

    /// <summary>
    /// CurrentStep must be restored first, because its setter zeroes Current; in the reverse order
    /// the saved progress would be lost.
    /// </summary>
    public void Init()
    {
        CurrentStep = xDataPrefs.Get<int>("Missions", Key + "CurrentStep", 0);
        Current = xDataPrefs.Get<int>("Missions", Key + "Current", 0);
        Active = xDataPrefs.Get<bool>("Missions", Key + "Active", false);
    }

    /// <summary>
    /// Missions with the same map, type and SpecifyName share one saved state.
    /// </summary>
    private string Key
    {
        get { return Map.ToString() + Type.ToString() + SpecifyName; }
    }

    public string MissionIcon { get { return missionIcon; } set { missionIcon = value; } }
    public string Description { get { return description; } set { description = value; } }

    public int[] Rewards { get { return rewards; } set { rewards = value; } }
    public int[] Targets { get { return targets; } set { targets = value; } }
    public int[] SkipPrice { get { return skipPrice; } set { skipPrice = value; } }

    public int CurrentTarget { get { return Targets[CurrentStep]; } }
    public int CurrentSkipPrice { get { return SkipPrice[CurrentStep]; } }
    public int CurrentReward { get { return Rewards[CurrentStep]; } }

}

#endregion
