// Stand-in for Unity's ScriptableObject (UnityEngine): CreateInstance makes one and sends Awake/OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var o = (T)Activator.CreateInstance(typeof(T), true);
			Host.Message(o, "Awake");
			Host.Message(o, "OnEnable");
			return o;
		}
	}
}
