// Stand-in for Unity's GameObject (UnityEngine): components, activation with the lifecycle messages, layer, SendMessage/SendMessageUpwards/BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, keep, activeField = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			var t = new Transform { gameObject = this };
			this.components.Add(t);
			Host.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];

		public bool activeSelf { get => activeField; internal set => activeField = value; }
		internal bool ActiveChain => activeField && (transform.parentField == null || transform.parentField.gameObject.ActiveChain);
		public bool activeInHierarchy => !destroyed && ActiveChain && !transform.root.gameObject.asset;
		public void SetActive(bool value)
		{
			if (activeField == value) return;
			activeField = value;
			Host.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className)
		{
			var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.Name == className && typeof(Component).IsAssignableFrom(x));
			if (type == null) { Debug.LogError("AddComponent: script '" + className + "' could not be found"); return null; }
			return AddComponent(type);
		}
		public Component AddComponent(Type type)
		{
			// Only the first type of each RequireComponent is added here; Unity also adds its
			// second and third types.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.Sync(c);
			return c;
		}

		public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) yield break;
			yield return this;
			foreach (var t in transform.children.ToArray()) foreach (var g in t.gameObject.Tree(includeInactive)) yield return g;
		}
		IEnumerable<GameObject> Parents()
		{
			for (var t = transform; t != null; t = t.parentField) yield return t.gameObject;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => (Component)GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => Parents().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Send(new[] { this }, methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => Send(Parents(), methodName, null, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Send(Tree(false), methodName, null, options);

		void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in targets.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var c in g.components.ToArray())
					if (!c.destroyed && Host.Message(c, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
