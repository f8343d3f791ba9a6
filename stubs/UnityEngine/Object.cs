// Stand-in for Unity's Object (UnityEngine): names, destroyed objects equal null, Instantiate copies hierarchies (references into the copy remapped), Destroy at the end of the frame, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed, dying;

		public string name
		{
			get => this is Component c ? c.gameObject?._name : _name;
			set { if (this is Component c) c.gameObject._name = value; else _name = value; }
		}
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => (object)a == b || Dead(a) && Dead(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

		public static void Destroy(Object obj, float t = 0f) { if (obj) Host.destroyQueue.Add((obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			var l = new List<Object>();
			foreach (var go in Host.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			var a = Array.CreateInstance(type, l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// Anything that is neither a GameObject nor a Component gets a shallow memberwise
				// copy, so its lists and arrays stay shared with the original, whereas Unity
				// copies their serialized contents.
				var copy = (Object)original.MemberwiseClone();
				copy._name = original._name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, sc.GetType(), map);
			root.transform.localPosition = position ?? srcGo.transform.position;
			root.transform.localRotation = rotation ?? srcGo.transform.rotation;
			root.transform.localScale = srcGo.transform.localScale;
			root.asset = false;
			Host.SyncTree(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { asset = parent == null, layer = src.layer, tag = src.tag, activeSelf = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			var t = go.transform;
			t.parentField = parent;
			parent?.children.Add(t);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (var sc in src.components)
			{
				if (sc is Transform) continue;
				var c = (Component)Activator.CreateInstance(sc.GetType(), true);
				c.gameObject = go;
				if (c is Behaviour b) b.enabledField = ((Behaviour)sc).enabledField;
				go.components.Add(c);
				map[sc] = c;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static readonly object Skip = new object();
		static readonly Type[] baseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth = 0)
		{
			// Copies every field that is not readonly, private ones included, whereas Unity copies
			// only serialized fields (public, or marked SerializeField); a readonly field keeps
			// whatever the constructor set.
			for (var t = type; t != null && Array.IndexOf(baseTypes, t) < 0 && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					var v = CopyValue(f.GetValue(src), map, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth + 1); r.SetValue(e == Skip ? a.GetValue(i) : e, i); }
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var e = CopyValue(x, map, depth + 1); r.Add(e == Skip ? x : e); }
				return r;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && depth < 8 && t.Namespace?.StartsWith("System") != true)
			{
				var r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, r, t, map, depth + 1);
				return r;
			}
			return Skip;
		}
	}
}
