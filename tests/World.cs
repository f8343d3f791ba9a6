using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// Builds what a scene or prefab would hold, on a fresh stand-in world, and plays the host's part (frames, taps).
public static partial class World
{
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	static World()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
	}

	// A fresh world with no saved progress.
	public static void Reset()
	{
		Host.Reset();
		xDataPrefs.ClearAll();
		if(Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		Directory.CreateDirectory(DataPath);
		Localization.dictionary.Clear();
		GameController.GamingItems = null;
		GameController.GameStarted = false;
		GameController.CurrentPlayingMap = default(GameMap);
		GameController.GunsUsing = new GunModelGaming[3];
		GameController.TulletUsing = null;
		Time.timeScale = 1f;
	}

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		if(parent != null) go.transform.parent = parent.transform;
		return go;
	}

	// Adds T to a new inactive object, lets init set its fields, fills the widget fields it names and activates it.
	public static T Add<T>(GameObject parent = null, Action<T> init = null, string name = null) where T : Component
	{
		var go = Obj(name ?? typeof(T).Name, parent, false);
		var c = go.AddComponent<T>();
		init?.Invoke(c);
		Fill(c);
		go.SetActive(true);
		return c;
	}

	// Each GameObject, Transform or NGUI/engine component field left empty gets a child object holding it.
	public static void Fill(Component c)
	{
		for(var t = c.GetType(); t != null && t.Assembly == typeof(GameController).Assembly; t = t.BaseType)
			foreach(var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if(f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) as UnityEngine.Object != null) continue;
				var ft = f.FieldType;
				if(ft == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.gameObject));
				else if(ft == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.gameObject).transform);
				else if(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Assembly != typeof(GameController).Assembly)
					f.SetValue(c, Obj(f.Name, c.gameObject).AddComponent(ft));
			}
	}

	public static void Tap(GameObject go) => UICamera.Notify(go, "OnClick", null);
	public static void Tap(Component c) => Tap(c.gameObject);

	public static void Frames(int n = 1)
	{
		for(int i = 0; i < n; i++) Host.Step();
	}

	public static void Run(float seconds) => Host.Run(seconds);

	// The UI scene's root: a UIController over the given UIState children, with a ChartboostManager beside it.
	public static UIController UI(params Type[] states)
	{
		Add<ChartboostManager>();
		var root = Obj("UI Root", null, false);
		var ui = root.AddComponent<UIController>();
		Fill(ui);
		foreach(var s in states)
		{
			var go = Obj(s.Name, root);
			go.SetActive(false);
			Fill((Component)go.AddComponent(s));
		}
		foreach(Transform t in root.transform) t.gameObject.SetActive(true);
		root.SetActive(true);
		Frames(2);
		return ui;
	}

	public static T Current<T>() where T : class => UIController.Instance.StateMachine.currentState as T;

	// The text of the dialog waiting for an answer (its key, with no localization entry), else null.
	public static string Message => UIMessage.Instance.Dialog.activeSelf ? UIMessage.Instance.Label.text : null;
	public static void Answer(bool yes) => Tap(yes ? UIMessage.Instance.YesButton : UIMessage.Instance.NoButton);
}
