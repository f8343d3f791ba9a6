// Stand-in for NGUI's EventDelegate: a callback kept in a list (Add/Set/Remove) and run by Execute; one-shot ones are dropped after running.
using System.Collections.Generic;

/// <summary>
/// Only a code callback here; NGUI's EventDelegate also stores a target, a method name and
/// parameters.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool isValid
	{
		get
		{
			if (mCallback == null) return false;
			return !(mCallback.Target is UnityEngine.Object o) || o != null;
		}
	}

	public bool Execute()
	{
		if (!isValid) return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback) return mCallback == (Callback)obj;
		EventDelegate ed = obj as EventDelegate;
		return ed != null && mCallback == ed.mCallback;
	}

	public override int GetHashCode() { return mCallback == null ? 0 : mCallback.GetHashCode(); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		return Add(list, new EventDelegate(callback), oneShot);
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ed, bool oneShot)
	{
		// A null list returns null silently, whereas NGUI's Add logs a warning first.
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ed)) return d;
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}
}
