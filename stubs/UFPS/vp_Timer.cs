// Stand-in for UFPS's vp_Timer: callbacks run after a span of game time, with handles to pause, cancel or run them early.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
	public delegate void Callback();
	public delegate void ArgCallback(object arg);

	internal class Event
	{
		public Callback Call;
		public ArgCallback ArgCall;
		public object Arg;
		public float Left, Interval;
		public int Iterations;
		public bool Paused, Done;
	}

	public class Handle
	{
		internal Event m_Event;

		public bool Active { get { Sweep(); return m_Event != null && !m_Event.Done; } }

		public bool Paused
		{
			get { return Active && m_Event.Paused; }
			set { if (Active) m_Event.Paused = value; }
		}

		public void Cancel()
		{
			if (m_Event != null)
			{
				m_Event.Done = true;
				s_Events.Remove(m_Event);
			}
			m_Event = null;
		}

		public void Execute()
		{
			if (Active)
				Fire(m_Event, false);
		}
	}

	static vp_Timer s_Runner;
	static readonly List<Event> s_Events = new List<Event>();

	public static void In(float delay, Callback callback, Handle handle = null)
	{
		Schedule(new Event { Call = callback, Left = delay, Iterations = 1 }, handle);
	}

	public static void In(float delay, ArgCallback callback, object arg, Handle handle)
	{
		Schedule(new Event { ArgCall = callback, Arg = arg, Left = delay, Iterations = 1 }, handle);
	}

	public static void In(float delay, Callback callback, int iterations, float interval, Handle handle)
	{
		Schedule(new Event { Call = callback, Left = delay, Iterations = Mathf.Max(1, iterations), Interval = interval }, handle);
	}

	// A destroyed runner means the world was reset: timers of the old world are dropped.
	static void Sweep()
	{
		if (s_Runner != null)
			return;
		foreach (Event old in s_Events)
			old.Done = true;
		s_Events.Clear();
	}

	static void Schedule(Event e, Handle handle)
	{
		Sweep();
		if (s_Runner == null)
		{
			GameObject go = new GameObject("vp_Timer");
			DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<vp_Timer>();
		}
		if (handle != null)
		{
			handle.Cancel();
			handle.m_Event = e;
		}
		s_Events.Add(e);
	}

	static void Fire(Event e, bool onTime)
	{
		if (--e.Iterations <= 0)
		{
			e.Done = true;
			s_Events.Remove(e);
		}
		else
			e.Left = onTime ? e.Left + e.Interval : e.Interval;
		if (e.Call != null)
			e.Call();
		else
			e.ArgCall(e.Arg);
	}

	void Update()
	{
		if (s_Runner != this)
			return;
		float dt = Time.deltaTime;
		foreach (Event e in s_Events.ToArray())
		{
			if (e.Done || e.Paused)
				continue;
			e.Left -= dt;
			while (!e.Done && !e.Paused && e.Left <= 0)
			{
				Fire(e, true);
				if (e.Interval <= 0)
					break;
			}
		}
	}
}
