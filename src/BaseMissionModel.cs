/*
 * Plain data for one mission: the map, the mission type, the reward type and an optional name.
 * isCompleted is protected and can only be read here, so subclasses set it; OnComplete is a field
 * for callers and this class never invokes it.
 */
using System;

public class BaseMissionModel
{
	public GameMap map;
	public MissionType type;
	public MissionRewaryType rewardType;
    public string specifyName = string.Empty;
	public Action<BaseMissionModel> OnComplete;
    /// <summary>
    /// The getter below returns this value; nothing in this class sets it.
    /// </summary>
    protected bool isCompleted = false;

    public virtual bool IsCompleted
    {
        get
        {
            return isCompleted;
        }
    }

    public GameMap Map
	{
		get
		{
			return map;
		}
		set
		{
			map = value;
		}
	}
	
	public MissionType Type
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

    public MissionRewaryType RewardType
    {
        get
        {
            return rewardType;
        }
        set
        {
            rewardType = value;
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
}
