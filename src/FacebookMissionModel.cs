/// <summary>
/// Mission with a count, a reported flag and a Facebook name. Its IsCompleted hides the base
/// property with a setter that calls OnComplete when set to true and lowers Count by one on every
/// set, whatever the value; for example, Count 3 set true fires OnComplete and leaves 2. Through a
/// BaseMissionModel reference only the read-only base getter is reachable.
/// </summary>
public class FacebookMissionModel : BaseMissionModel
{
	int count;
	
	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	bool isReported = false;
    readonly int Reward = 200;
	public bool IsReported
	{
		get
		{
			return isReported;
		}
		set
		{
			isReported = value;
		}
	}

	string facebookName = string.Empty;
	public string FacebookName
	{
		get
		{
			return facebookName;
		}
		set
		{
			facebookName = value;
		}
	}

    public new bool IsCompleted
    {
        get
        {
            return isCompleted;
        }
        set
        {
			isCompleted = value;
			if(value)
			{
                if (OnComplete != null)
                    this.OnComplete(this);
			}

			Count -= 1;
        }
    }
}
