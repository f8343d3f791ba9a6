/// <summary>
/// Schedules callbacks after a delay on either scaled or unscaled time, optionally repeating.
/// AddTimeEvent stores a TimeEventModel with its due time in the static eventModels list. A
/// TimeEventHelper on a persistent GameObject, created when TimeEventManager's static fields are
/// initialized, polls that list each frame: due events fire, repeating ones move endTime forward by
/// duration, and the rest are removed in LateUpdate. StopTimeEvent removes an event at once, and
/// ReNewTimeEvent restarts its countdown from the current time.
/// </summary>
internal class TimeEventModel
{
	public float duration;
	public float endTime;
	public bool ignoreTimeScale;
	public bool repeat;
	/// <summary>
	/// A value of -1 makes a repeating event fire without limit.
	/// </summary>
	public int repeatCount;
	public int repeatFinishedCount;
	public object[] param;
	/// <summary>
	/// The callback receives its own model, so it can stop or renew itself.
	/// </summary>
	public delegate void EventTriggeredDelegate(TimeEventModel timeEventModel, params object[] param);
	public EventTriggeredDelegate onEventTriggered;

	public TimeEventModel (float duration, float endTime, bool ignoreTimeScale, bool repeat, int repeatCount,
	                      EventTriggeredDelegate onEventTriggered, params object[] param)
	{
		this.duration = duration;
		this.endTime = endTime;
		this.ignoreTimeScale = ignoreTimeScale;
		this.repeat = repeat;
		this.repeatCount = repeatCount;
		this.onEventTriggered = onEventTriggered;
		this.repeatFinishedCount = 0;
		this.param = param;
	}

}

internal sealed class TimeEventHelper : UnityEngine.MonoBehaviour
{
	private bool shouldGC = false;
	private System.Collections.Generic.List<TimeEventModel> shouldRemove = new System.Collections.Generic.List<TimeEventModel>();

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		// shouldGC is set in LateUpdate when any event was removed, so a collection runs at the
		// start of the next frame.
		if (shouldGC)
		{
			shouldGC = false;
			System.GC.Collect();
		}
		float Time_time = UnityEngine.Time.time;
		float Time_realtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;
		// A copy is walked, so events added by a callback start being checked on the next frame,
		// and events a callback stops are skipped.
		TimeEventModel[] models = TimeEventManager.eventModels.ToArray();
		int count = models.Length;
		for (int i = 0; i < count; i++)
		{
			TimeEventModel model = models[i];
			if (!TimeEventManager.eventModels.Contains(model)) continue;
			bool isDue = (model.ignoreTimeScale && Time_realtimeSinceStartup >= model.endTime) ||
                        (!model.ignoreTimeScale && Time_time >= model.endTime);
			if (isDue)
			{
				model.onEventTriggered(model, model.param);
				// An event fires repeatCount+1 times in all. With repeatCount 2 it fires 3 times.
				if (model.repeat && (model.repeatFinishedCount < model.repeatCount || model.repeatCount == -1))
				{
					model.repeatFinishedCount++;
					// Adding to the old due time keeps repeats from drifting. An event late by
					// several periods fires once per frame until it catches up: with duration 1,
					// endTime 5 and a frame at 7.2, it fires for endTime 5, 6 and 7 over three
					// frames.
					model.endTime += model.duration;
				}
				else
				{
					// Removal waits until LateUpdate, after every event of this frame is checked.
					this.shouldRemove.Add(model);
				}
			}
		}
	}

	private void LateUpdate()
	{
		foreach (TimeEventModel current in this.shouldRemove)
		{
			shouldGC = true;
			TimeEventManager.eventModels.Remove(current);
		}
		this.shouldRemove.Clear();
	}

	public void OnDisable()
	{
		// Disabling the helper drops every pending event.
		TimeEventManager.eventModels.Clear();
	}

	private void OnDestroy()
	{
		TimeEventManager.Clean();
	}
}

internal static class TimeEventManager
{
	private static TimeEventHelper eventHelper = new UnityEngine.GameObject("TimeEventHelper").AddComponent<TimeEventHelper>();

	public static System.Collections.Generic.List<TimeEventModel> eventModels = new System.Collections.Generic.List<TimeEventModel>();

	public static TimeEventModel AddTimeEvent(float duration, TimeEventModel.EventTriggeredDelegate onEventTriggered, params object[] param)
	{
		return TimeEventManager.AddTimeEvent(duration, false, onEventTriggered, param);
	}

	public static TimeEventModel AddTimeEvent(float duration, bool ignoreTimeScale, TimeEventModel.EventTriggeredDelegate onEventTriggered, params object[] param)
	{
		return TimeEventManager.AddTimeEvent(duration, ignoreTimeScale, false, 0, onEventTriggered, param);
	}

	public static TimeEventModel AddTimeEvent(float duration, bool repeat, int repeatCount, TimeEventModel.EventTriggeredDelegate onEventTriggered, params object[] param)
	{
		return TimeEventManager.AddTimeEvent(duration, false, repeat, repeatCount, onEventTriggered, param);
	}

	public static TimeEventModel AddTimeEvent(float duration, bool ignoreTimeScale, bool repeat,
	                                         int repeatCount, TimeEventModel.EventTriggeredDelegate onEventTriggered, params object[] param)
	{
		float endTime = 0f;
		// The due time is measured on the same clock that TimeEventHelper.Update compares it with.
		// For example, Time.time 10 and duration 2.5 give endTime 12.5.
		if (ignoreTimeScale)
		{
			endTime = UnityEngine.Time.realtimeSinceStartup + duration;
		}
		else
		{
			endTime = UnityEngine.Time.time + duration;
		}
		TimeEventModel timeEventModel = new TimeEventModel(duration, endTime, ignoreTimeScale, repeat, repeatCount, onEventTriggered, param);
		TimeEventManager.eventModels.Add(timeEventModel);
		return timeEventModel;
	}

	public static void StopTimeEvent(TimeEventModel toStop)
	{
		TimeEventManager.eventModels.Remove(toStop);
	}

	/// <summary>
	/// Only endTime is reset, and repeatFinishedCount keeps counting toward repeatCount.
	/// </summary>
	public static void ReNewTimeEvent(TimeEventModel toReNew)
	{
		float endTime = 0f;
		if (toReNew.ignoreTimeScale)
		{
			endTime = UnityEngine.Time.realtimeSinceStartup + toReNew.duration;
		}
		else
		{
			endTime = UnityEngine.Time.time + toReNew.duration;
		}
		toReNew.endTime = endTime;
	}
	
	public static void Clean()
	{
		TimeEventManager.eventHelper = null;
		TimeEventManager.eventModels = null;
	}
}
