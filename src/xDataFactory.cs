/*
 * Keeps one named key/value pool in memory, plus at most one serialized object, and persists both
 * as XML to DAT/<name>.dat under the persistent data path. The constructor loads at once. An
 * existing file replaces the pool, while a missing or empty file causes the empty pool to be saved
 * immediately. Set, Get, Remove and the class-instance calls change memory only, so nothing is
 * written until Save. Keys and values are parallel lists kept aligned by index, and the object
 * slot counts only while xKey is non-empty.
 */
using UnityEngine;
using System;

public class xDataFactory
{
	/// <summary>
	/// Names the file and, after a load, also serves as the key of the object slot.
	/// </summary>
	private string xName;
	private xDataPool xObject;
	private string xKey;
	/// <summary>
	/// The object slot. It is read only while IsClassInstance is true.
	/// </summary>
	private object xInstance;
	/// <summary>
	/// Type used to serialize and deserialize the object slot; typeof(object) for plain pools.
	/// </summary>
	private Type xType;
	
	/// <summary>
	/// Plain key/value pool with no specific object type.
	/// </summary>
	public xDataFactory (string name, string uid) : this(name, uid, typeof(object))
	{}

	public xDataFactory (string name, string uid, Type type)
	{
		xName = name;
		xObject = new xDataPool (uid);
		xType = type;
		// Loading here means every factory starts with whatever its file already holds.
		Load();
	}
	
	public string Name {
		get { return xName; }
	}
	
	private bool IsClassInstance {
		get { return !string.IsNullOrEmpty(xKey); }
	}
	
	/// <summary>
	/// Gets path of the data.
	/// </summary>
	/// <returns>The data path.</returns>
	private string GetDataPath()
	{
		// For example, a pool named "Items" maps to <persistentDataPath>/DAT/Items.dat.
		return Application.persistentDataPath + "/DAT/" + xName + ".dat";
	}
	
	/// <summary>
	/// Saves the data.
	/// </summary>
	public void Save()
	{
		// serialize class instance
		xObject.instance = IsClassInstance ? xDataIO.Serialize (xInstance, xType) : null;
		// The object slot is serialized to a string first and embedded in the pool. It is null
		// when no object is held, so a removed object disappears from the file on the next save.
		xDataIO.Save (GetDataPath(), xDataIO.Serialize(xObject));
	}
	
	/// <summary>
	/// Loads the data.
	/// </summary>
	public void Load()
	{
		var data = xDataIO.Load(GetDataPath());
		if (!string.IsNullOrEmpty (data)) {
			// Replaces the whole in-memory pool, including the identifier read back from the file.
			xObject = xDataIO.Deserialize<xDataPool> (data);
			// deserialize class instance
			if (!string.IsNullOrEmpty (xObject.instance)) {
				// Only the object's data is stored, not its key, so the file name becomes the key
				// again.
				xKey = xName;
				xInstance = xDataIO.Deserialize (xObject.instance, xType);
			}
		} else if (xObject != null) {
			// A missing or empty file is created at once from the current, usually empty, pool.
			Save ();
		}
	}
	
	/// <summary>
	/// Clears saved data.
	/// </summary>
	public void Clear()
	{
		// Affects memory only, so the file keeps its contents until the next Save. The stored
		// object reference stays but is ignored once xKey is null.
		xObject.keys.Clear();
		xObject.values.Clear();
		xKey = null;
	}


	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <returns>0 : created, 1 : overwritten.</returns>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public int Set (string key, object value)
	{
		// Example: Set("a", 1) on a new key appends at index n of both lists and returns 0. A
		// second Set("a", 2) overwrites values[n] and returns 1.
		if (xObject.keys.Contains (key)) {
			xObject.values [xObject.keys.IndexOf (key)] = value;
			return 1;
		} else {
			xObject.keys.Add (key);
			xObject.values.Add (value);
			return 0;
		}
	}
	
	/// <summary>
	/// Gets the value or default.
	/// </summary>
	/// <returns>The value or default.</returns>
	/// <typeparam name="T">type</typeparam>
	/// <param name="key">Key.</param>
	/// <param name="def">Default.</param>
	public T Get<T> (string key, T def)
	{
		if (xObject.keys.Contains (key)) {
			var val = xObject.values [xObject.keys.IndexOf (key)];
			// Requires an exact runtime type match; a stored int asked for as long returns def.
			return (val.GetType () == typeof(T)) ? (T)val : def;
		} else {
			return def;
		}
	}
	
	/// <summary>
	/// Removes the value.
	/// </summary>
	/// <param name="key">Key.</param>
	public int Remove (string key)
	{
		if (xObject.keys.Contains (key)) {
			// The value is removed by index before the key, because IndexOf needs the key to still
			// be in the list.
			xObject.values.RemoveAt (xObject.keys.IndexOf (key));
			xObject.keys.Remove (key);
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Sets the class instance.
	/// </summary>
	/// <returns>0 : created, 1 : overwritten.</returns>
	/// <param name="key">Key.</param>
	/// <param name="instance">Instance.</param>
	/// <typeparam name="T">type</typeparam>
	public int SetClassInstance<T> (string key, T instance)
	{
		try {
			// The finally block runs after the return value is computed, so the result reports the
			// state before this call: 1 if an object was already held.
			return IsClassInstance ? 1 : 0;
		} finally {
			xKey = key;
			xInstance = instance;
		}
	}
	
	/// <summary>
	/// Gets the class instance or default.
	/// </summary>
	/// <returns>The class instance or default.</returns>
	/// <param name="key">Key.</param>
	/// <param name="def">Default.</param>
	/// <typeparam name="T">type</typeparam>
	public T GetClassInstance<T> (string key, T def)
	{
		if (IsClassInstance) {
			// Exact type match again; a derived type asked for as its base returns def.
			return (xInstance.GetType () == typeof(T)) ? (T)xInstance : def;
		}
		return def;
	}
	
	/// <summary>
	/// Removes the class instance.
	/// </summary>
	/// <returns>The class instance.</returns>
	/// <param name="key">Key.</param>
	public int RemoveClassInstance (string key)
	{
		try {
			// Reports whether an object was held, then detaches it by clearing xKey; the next Save
			// omits it from the file.
			return IsClassInstance ? 1 : 0;
		} finally {
			xKey = null;
		}
	}
}

/// <summary>
/// xData pool. This class is used to save/load xData.
/// </summary>
public class xDataPool
{
	public string uniqueIdentifier;
	public System.Collections.Generic.List<string> keys;
	public System.Collections.Generic.List<object> values;
	public string instance;
	
	/// <summary>
	/// XmlSerializer needs a parameterless constructor; here the lists stay null until
	/// deserialization fills them.
	/// </summary>
	public xDataPool ()
	{}
	
	public xDataPool (string uid)
	{
		uniqueIdentifier = uid;
		keys = new System.Collections.Generic.List<string> ();
		values = new System.Collections.Generic.List<object> ();
	}
}
