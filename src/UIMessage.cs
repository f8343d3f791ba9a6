/*
 * Instance builds the whole UI in code on first use and keeps it across scenes. Dialogs go through
 * Show: the first opens at once, and later ones wait in dialogs until Answer closes the open one.
 * Drop-down notes wait in drops, and Update moves to the next once realtimeSinceStartup passes
 * dropEnd, so a zero timeScale doesn't hold them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message UI built on its own persistent object: a dialog (alert or confirm) answered by tapping
/// its buttons, one at a time with later requests queued; drop-down notes shown for two seconds
/// each in turn; and a progress overlay. Texts are localization keys unless marked localized.
/// </summary>
public class UIMessage : MonoBehaviour
{
	/// <summary>
	/// Confirm shares the value of Yes, so a Yes click also reads as Confirm.
	/// </summary>
	public enum ConformEnum { Yes, No, Cancel, Confirm = Yes }

	class Message
	{
		public string text;
		public bool alert;
		public Action<ConformEnum> answer;
		public Action dropped;
	}

	const float DropDownSeconds = 2f;
	static UIMessage instance;

	public GameObject Dialog, YesButton, NoButton, CloseButton, DropDown, Progress;
	public UILabel Label, DropLabel;
	UILabel yesLabel;
	/// <summary>
	/// current is the open dialog and dropping is the shown note; each is null when nothing shows.
	/// </summary>
	Message current, dropping;
	float dropEnd;
	readonly Queue<Message> dialogs = new Queue<Message>();
	readonly Queue<Message> drops = new Queue<Message>();

	public static UIMessage Instance
	{
		get
		{
			// AddComponent runs Awake at once, so the buttons and labels exist before Instance
			// returns.
			if (instance == null) instance = new GameObject("UIMessage").AddComponent<UIMessage>();
			return instance;
		}
	}

	public static void ShowAlert(string msg, Action callBack = null, bool localized = false)
	{
		// The clicked button is discarded, and an alert's callback may be null.
		Show(msg, localized, true, a => { if (callBack != null) callBack(); });
	}

	public static void ShowConform(string msg, Action<ConformEnum> callBack, bool localized = false)
	{
		Show(msg, localized, false, callBack);
	}

	public static void ShowNotEnoughCoins(Action<ConformEnum> callBack = null)
	{
		ShowConform("msg-notenoughcoins", callBack);
	}

	public static void ShowNotEnoughDiamons(Action<ConformEnum> callBack = null)
	{
		ShowConform("msg-notenoughdiamonds", callBack);
	}

	public static void ShowDropDownMessage(string msg, Action callBack = null, bool localized = false)
	{
		UIMessage ui = Instance;
		ui.drops.Enqueue(new Message { text = localized ? msg : Localization.Get(msg), dropped = callBack });
		if (ui.dropping == null) ui.NextDropDown();
	}

	public static void ShowProgressing()
	{
		Instance.Progress.SetActive(true);
	}

	public static void HideProgressing()
	{
		// Hiding never creates the UI just to hide it.
		if (instance != null) instance.Progress.SetActive(false);
	}

	static void Show(string msg, bool localized, bool alert, Action<ConformEnum> answer)
	{
		Message m = new Message { text = localized ? msg : Localization.Get(msg), alert = alert, answer = answer };
		UIMessage ui = Instance;
		if (ui.current == null) ui.Open(m);
		else ui.dialogs.Enqueue(m);
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Dialog = Child(gameObject, "Dialog");
		Label = Child(Dialog, "Label").AddComponent<UILabel>();
		YesButton = Button("Yes", ConformEnum.Yes);
		yesLabel = YesButton.GetComponentInChildren<UILabel>();
		NoButton = Button("No", ConformEnum.No);
		CloseButton = Button("Close", ConformEnum.Cancel);
		DropDown = Child(gameObject, "DropDown");
		DropLabel = Child(DropDown, "Label").AddComponent<UILabel>();
		Progress = Child(gameObject, "Progress");
		Child(Progress, "Label").AddComponent<UILabel>().text = Localization.Get("msg-progressing");
		Dialog.SetActive(false);
		DropDown.SetActive(false);
		Progress.SetActive(false);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	GameObject Button(string name, ConformEnum answer)
	{
		GameObject go = Child(Dialog, name);
		Child(go, "Label").AddComponent<UILabel>().text = Localization.Get(name);
		UIEventListener.Get(go).onClick = o => Answer(answer);
		return go;
	}

	void Open(Message m)
	{
		current = m;
		Label.text = m.text;
		// An alert shows only one button, labelled with the OK key.
		yesLabel.text = Localization.Get(m.alert ? "OK" : "Yes");
		NoButton.SetActive(!m.alert);
		CloseButton.SetActive(!m.alert);
		Dialog.SetActive(true);
	}

	void Answer(ConformEnum answer)
	{
		Message m = current;
		if (m == null) return;
		// current is cleared before the callback runs, so a dialog the callback shows opens at
		// once; the queue is used only if the callback showed none.
		current = null;
		Dialog.SetActive(false);
		if (m.answer != null) m.answer(answer);
		if (current == null && dialogs.Count > 0) Open(dialogs.Dequeue());
	}

	void NextDropDown()
	{
		dropping = drops.Count > 0 ? drops.Dequeue() : null;
		DropDown.SetActive(dropping != null);
		if (dropping == null) return;
		DropLabel.text = dropping.text;
		// For example, a note shown at 10.0 s realtime leaves at 12.0 s.
		dropEnd = Time.realtimeSinceStartup + DropDownSeconds;
		// The note starts flat and unfolds to full height over 0.2 s.
		DropDown.transform.localScale = new Vector3(1f, 0f, 1f);
		TweenScale.Begin(DropDown, 0.2f, Vector3.one);
	}

	void Update()
	{
		if (dropping != null && Time.realtimeSinceStartup >= dropEnd) {
			// The callback is read before NextDropDown replaces dropping and is run after it, so a
			// note the callback queues starts at once if the queue was empty, and otherwise waits
			// its turn.
			Action done = dropping.dropped;
			NextDropDown();
			if (done != null) done();
		}
	}
}
