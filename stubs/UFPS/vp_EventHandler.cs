// Stand-in for UFPS's vp_EventHandler: creates the handler's event fields and binds registered targets to them by member name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class vp_EventHandler : MonoBehaviour
{
	// Keyed by instance, so a copy made by Instantiate gets events of its own.
	static readonly ConditionalWeakTable<vp_EventHandler, List<vp_Event>> s_Events = new ConditionalWeakTable<vp_EventHandler, List<vp_Event>>();

	protected virtual void Awake()
	{
		Events();
	}

	List<vp_Event> Events()
	{
		List<vp_Event> list;
		if (s_Events.TryGetValue(this, out list))
			return list;
		list = new List<vp_Event>();
		Dictionary<string, vp_Event> byName = new Dictionary<string, vp_Event>();
		for (Type t = GetType(); t != typeof(vp_EventHandler); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (!typeof(vp_Event).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract)
					continue;
				vp_Event e;
				if (!byName.TryGetValue(f.Name, out e) || !f.FieldType.IsInstanceOfType(e))
				{
					e = (vp_Event)Activator.CreateInstance(f.FieldType);
					e.EventName = f.Name;
					byName[f.Name] = e;
					list.Add(e);
				}
				f.SetValue(this, e);
			}
		s_Events.Add(this, list);
		return list;
	}

	public void Register(object target)
	{
		if (target == null)
			return;
		Unregister(target);
		foreach (vp_Event e in Events())
			e.Bind(target);
	}

	public void Unregister(object target)
	{
		foreach (vp_Event e in Events())
			e.Unbind(target);
	}
}
