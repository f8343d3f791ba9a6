/*
 * Acts as a static front over xDataFactory with three kinds of store. There is a default pool
 * saved as xData.dat, add-on pools keyed by index with each in its own index.dat, and
 * class-instance stores keyed by key, each holding one typed object in key.dat. The static
 * constructor initializes everything on first use with the device identifier and makes sure an
 * xData component exists in the scene. Set, Get, Remove and the class-instance getters and setters
 * create stores on demand, and each new store loads its file at once. Save, Load and Clear by name
 * act only on stores that already exist. All writes stay in memory until a Save call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class xDataPrefs
{
	/// <summary>
	/// Pool for calls that take no index; file name xData.
	/// </summary>
	private static xDataFactory Default;
	/// <summary>
	/// Add-on pools keyed by index; each index is also its file name.
	/// </summary>
	private static Dictionary<string,xDataFactory> Addons;
	/// <summary>
	/// Single-object stores keyed by key; each key is also its file name.
	/// </summary>
	private static Dictionary<string,xDataFactory> ClassInstances;
	
	/// <summary>
	/// Set only by Init; it stays null until initialization has run.
	/// </summary>
	public static string UniqueIdentifier { get; private set; }
	
	static xDataPrefs ()
	{
		Init (SystemInfo.deviceUniqueIdentifier);
		// When no xData instance is reported, a GameObject named "xData" carrying that component
		// is created.
		if (!xData.Instance) {
			Debug.Log ("[xData] Auto instantiate.");
			new GameObject ("xData").AddComponent<xData>();
		}
	}
	
	/// <summary>
	/// Initialize xData plugin.
	/// </summary>
	/// <param name="uid">Unique Identifier.</param>
	private static void Init (string uid = "")
	{
		// Guards against a second initialization, which would replace all stores and drop unsaved
		// changes.
		if (UniqueIdentifier == null) {
			Debug.Log ("[xData] Initialize.");
			UniqueIdentifier = uid;
			Default = new xDataFactory ("xData", UniqueIdentifier);
			Addons = new Dictionary<string, xDataFactory> ();
			ClassInstances = new Dictionary<string, xDataFactory> ();
		} else {
			Debug.LogError ("[xData] Already initialized.");
		}
	}

	/// <summary>
	/// Creates a new add-on.
	/// </summary>
	/// <param name="index">Index.</param>
	private static void newAddon (string index)
	{
		// Creating an add-on constructs a factory, which reads its file immediately.
		if (!Addons.ContainsKey (index)) {
			Addons.Add (index, new xDataFactory (index, UniqueIdentifier));
			Debug.Log ("[xData] A new addon [" + index + "].");
		}
	}

	/// <summary>
	/// Saves the default.
	/// </summary>
	public static void Save ()
	{
		Default.Save ();
	}

	/// <summary>
	/// Saves the specified add-on.
	/// </summary>
	/// <param name="index">Index.</param>
	public static void Save (string index)
	{
		// An unknown index is ignored here rather than created.
		if (Addons.ContainsKey (index) && Addons [index] != null) {
			Addons [index].Save ();
		}
	}

	/// <summary>
	/// Saves everything.
	/// </summary>
	public static void SaveAll ()
	{
		Default.Save ();
		// Add-ons are saved, then class instances, each to its own file.
		foreach (var addon in Addons) {
			addon.Value.Save ();
		}
		foreach (var classInstance in ClassInstances) {
			classInstance.Value.Save ();
		}
	}

	/// <summary>
	/// Loads the default.
	/// </summary>
	public static void Load ()
	{
		Default.Load ();
	}

	/// <summary>
	/// Loads the specified add-on.
	/// </summary>
	/// <param name="index">Index.</param>
	public static void Load (string index)
	{
		if (Addons.ContainsKey (index) && Addons [index] != null) {
			Addons [index].Load ();
		}
	}

	/// <summary>
	/// Loads everything.
	/// </summary>
	public static void LoadAll ()
	{
		Default.Load ();
		foreach (var addon in Addons) {
			addon.Value.Load ();
		}
		foreach (var classInstance in ClassInstances) {
			classInstance.Value.Load ();
		}
	}

	/// <summary>
	/// Clears the default.
	/// </summary>
	public static void Clear ()
	{
		// Clears the default pool in memory; call Save to write the empty pool.
		Default.Clear ();
	}

	/// <summary>
	/// Clears the specified add-on.
	/// </summary>
	/// <param name="index">Index.</param>
	public static void Clear (string index)
	{
		if (Addons.ContainsKey (index) && Addons [index] != null) {
			Addons [index].Clear ();
		}
	}

	/// <summary>
	/// Clears everything.
	/// </summary>
	public static void ClearAll ()
	{
		Default.Clear ();
		foreach (var addon in Addons) {
			addon.Value.Clear ();
		}
		foreach (var classInstance in ClassInstances) {
			classInstance.Value.Clear ();
		}
	}

	/// <summary>
	/// Logs the given name as null; used when a class-instance key was never created.
	/// </summary>
	private static void warning (string index)
	{
		Debug.LogError ("[xData] " + index + " is null!");
	}

	/// <summary>
	/// Sets the default value.
	/// </summary>
	/// <returns>0 : created, 1 : overwritten.</returns>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static int Set (string key, object value)
	{
		return Default.Set (key, value);
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <returns>0 : created, 1 : overwritten.</returns>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static int Set (string index, string key, object value)
	{
		// The first Set on an index creates the add-on and loads its file before the value is
		// stored.
		newAddon (index);
		return Addons [index].Set (key, value);
	}

	/// <summary>
	/// Gets the value or default.
	/// </summary>
	/// <returns>The value or default.</returns>
	/// <param name="key">Key.</param>
	/// <typeparam name="T">The value type.</typeparam>
	public static T Get<T> (string key)
	{
		// default(T) is 0, false or null, depending on T.
		return Get<T> (key, default(T));
	}
	
	/// <summary>
	/// Gets the value or default.
	/// </summary>
	/// <returns>The value or default.</returns>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	/// <typeparam name="T">The value type.</typeparam>
	public static T Get<T> (string index, string key)
	{
		return Get<T> (index, key, default(T));
	}

	/// <summary>
	/// Gets the default value or default.
	/// </summary>
	/// <returns>The default value or default.</returns>
	/// <param name="key">Key.</param>
	/// <param name="def">Default.</param>
	/// <typeparam name="T">The value type.</typeparam>
	public static T Get<T> (string key, T def)
	{
		return Default.Get<T> (key, def);
	}

	/// <summary>
	/// Gets the value or default.
	/// </summary>
	/// <returns>The value or default.</returns>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	/// <param name="def">Default.</param>
	/// <typeparam name="T">The value type.</typeparam>
	public static T Get<T> (string index, string key, T def)
	{
		// Even a read creates and loads the add-on when the index is new.
		newAddon (index);
		return Addons [index].Get<T> (key, def);
	}

	/// <summary>
	/// Removes the default value.
	/// </summary>
	/// <returns>0 : failed, 1 : removed.</returns>
	/// <param name="key">Key.</param>
	public static int Remove (string key)
	{
		return Default.Remove (key);
	}

	/// <summary>
	/// Removes the value.
	/// </summary>
	/// <returns>0 : failed, 1 : removed.</returns>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	public static int Remove (string index, string key)
	{
		// Creates the add-on if needed, so removing from an unknown index returns 0 rather than
		// failing.
		newAddon (index);
		return Addons [index].Remove (key);
	}

	/// <summary>
	/// Creates a class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <typeparam name="T">type.</typeparam>
	private static void newClassInstance<T> (string key)
	{
		// The store's type is fixed by the first T used with a key. A later call with another T
		// reuses it, and the exact type check then makes GetClassInstance return the default.
		if (!ClassInstances.ContainsKey (key)) {
			ClassInstances.Add (key, new xDataFactory (key, UniqueIdentifier, typeof(T)));
			Debug.Log ("[xData] A new class instance [" + key + "].");
		}
	}
	
	/// <summary>
	/// Sets the class instance.
	/// </summary>
	/// <returns>0 : created, 1 : overwritten.</returns>
	/// <param name="key">Key.</param>
	/// <param name="instance">Instance.</param>
	/// <typeparam name="T">type.</typeparam>
	public static int SetClassInstance<T> (string key, T instance)
	{
		newClassInstance<T> (key);
		// Returns 1 when this store already held an object, otherwise 0.
		return ClassInstances [key].SetClassInstance<T> (key, instance);
	}
	
	/// <summary>
	/// Gets the class instance or default.
	/// </summary>
	/// <returns>The class instance or default.</returns>
	/// <param name="key">Key.</param>
	/// <typeparam name="T">type.</typeparam>
	public static T GetClassInstance<T> (string key)
	{
		newClassInstance<T> (key);
		// Creates and loads the store on first use, so an object saved in an earlier session is
		// returned here.
		return ClassInstances [key].GetClassInstance (key, default(T));
	}
	
	/// <summary>
	/// Gets the class instance or default.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="val">Reference Value.</param>
	/// <typeparam name="T">type.</typeparam>
	public static void GetClassInstance<T> (string key, ref T val)
	{
		newClassInstance<T> (key);
		// val serves as both the fallback and the result, so it is left unchanged when nothing is
		// stored or the type differs.
		val = ClassInstances [key].GetClassInstance (key, val);
	}
	
	/// <summary>
	/// Removes the class instance.
	/// </summary>
	/// <returns>0 : failed, 1 : removed, -1 : key does not exists.</returns>
	/// <param name="key">Key.</param>
	public static int RemoveClassInstance (string key)
	{
		// Unlike the save, load and clear helpers, an unknown key is logged as an error and
		// reported with -1.
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			return ClassInstances [key].RemoveClassInstance (key);
		} else {
			warning (key);
			return -1;
		}
	}
	
	/// <summary>
	/// Saves the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void SaveClassInstance (string key)
	{
		// Writes this one store. A removed object is dropped from the file here.
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			ClassInstances [key].Save ();
		}
	}
	
	/// <summary>
	/// Loads the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void LoadClassInstance (string key)
	{
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			ClassInstances [key].Load ();
		}
	}
	
	/// <summary>
	/// Clears the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void ClearClassInstance (string key)
	{
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			ClassInstances [key].Clear ();
		}
	}
}
