// Stand-in for UFPS's event types (vp_Message, vp_Value, vp_Attempt, vp_Activity): each is bound by name to members of registered targets.
using System;
using System.Collections.Generic;
using System.Reflection;

public abstract class vp_Event
{
	class Bound
	{
		public object Target;
		public string Kind;
		public MethodInfo Method;
	}

	const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

	public string EventName;
	readonly string[] m_Prefixes;
	readonly List<Bound> m_Bound = new List<Bound>();

	protected vp_Event(params string[] prefixes)
	{
		m_Prefixes = prefixes;
	}

	// The most derived declaration of Prefix + EventName is bound; OnValue_ names a property whose getter and setter are bound.
	internal void Bind(object target)
	{
		foreach (string prefix in m_Prefixes)
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				string name = prefix + EventName;
				if (prefix == "OnValue_")
				{
					PropertyInfo p = t.GetProperty(name, Flags);
					if (p == null)
						continue;
					Add(target, "OnValue_get", p.GetGetMethod(true));
					Add(target, "OnValue_set", p.GetSetMethod(true));
					break;
				}
				MethodInfo m = t.GetMethod(name, Flags);
				if (m == null)
					continue;
				Add(target, prefix, m);
				break;
			}
	}

	void Add(object target, string kind, MethodInfo m)
	{
		if (m != null)
			m_Bound.Add(new Bound { Target = target, Kind = kind, Method = m });
	}

	internal void Unbind(object target)
	{
		m_Bound.RemoveAll(b => b.Target == target);
	}

	protected bool Has(string kind)
	{
		return m_Bound.Exists(b => b.Kind == kind);
	}

	protected List<object> Call(string kind, params object[] args)
	{
		List<object> results = new List<object>();
		foreach (Bound b in m_Bound.ToArray())
			if (b.Kind == kind)
				results.Add(b.Method.Invoke(b.Target, BindingFlags.DoNotWrapExceptions, null, Fit(b.Method, args), null));
		return results;
	}

	static object[] Fit(MethodInfo m, object[] args)
	{
		ParameterInfo[] ps = m.GetParameters();
		object[] fitted = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			fitted[i] = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
		return fitted;
	}

	protected static bool AllTrue(List<object> results)
	{
		return results.TrueForAll(r => r is bool && (bool)r);
	}
}

public class vp_Message : vp_Event
{
	public vp_Message() : base("OnMessage_") { }

	public void Send()
	{
		Call("OnMessage_");
	}
}

public class vp_Message<T> : vp_Event
{
	public vp_Message() : base("OnMessage_") { }

	public void Send(T arg)
	{
		Call("OnMessage_", arg);
	}

	public bool TrySend(T arg)
	{
		if (!Has("OnMessage_"))
			return false;
		Send(arg);
		return true;
	}
}

public class vp_Value<T> : vp_Event
{
	public vp_Value() : base("OnValue_") { }

	// The last registered getter answers; default(T) when nothing is bound.
	public T Get()
	{
		List<object> r = Call("OnValue_get");
		return r.Count == 0 ? default(T) : (T)r[r.Count - 1];
	}

	public void Set(T value)
	{
		Call("OnValue_set", value);
	}
}

public class vp_Attempt : vp_Event
{
	public vp_Attempt() : base("OnAttempt_") { }

	// True when at least one listener is bound and every listener agrees.
	public bool Try()
	{
		List<object> r = Call("OnAttempt_");
		return r.Count > 0 && AllTrue(r);
	}
}

public class vp_Attempt<T> : vp_Event
{
	public vp_Attempt() : base("OnAttempt_") { }

	public bool Try(T arg)
	{
		List<object> r = Call("OnAttempt_", arg);
		return r.Count > 0 && AllTrue(r);
	}
}

public class vp_Activity : vp_Event
{
	public object Argument;
	bool m_Active;

	public vp_Activity() : base("CanStart_", "CanStop_", "OnStart_", "OnStop_") { }

	public bool Active { get { return m_Active; } }

	// Refused while already active or when any CanStart_ condition answers false.
	public bool TryStart(bool startIfAllowed = true)
	{
		if (m_Active || !AllTrue(Call("CanStart_")))
			return false;
		if (startIfAllowed)
			Start();
		return true;
	}

	public bool TryStop(bool stopIfAllowed = true)
	{
		if (!m_Active || !AllTrue(Call("CanStop_")))
			return false;
		if (stopIfAllowed)
			Stop();
		return true;
	}

	void Start()
	{
		m_Active = true;
		Call("OnStart_");
	}

	void Stop()
	{
		m_Active = false;
		Call("OnStop_");
	}
}

public class vp_Activity<T> : vp_Activity
{
	// Argument is set before the CanStart_ conditions run and put back when the start is refused.
	public bool TryStart(T arg)
	{
		object previous = Argument;
		Argument = arg;
		if (base.TryStart(true))
			return true;
		Argument = previous;
		return false;
	}
}
