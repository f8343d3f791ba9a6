// Stand-in for NGUI's UIToggle: a checkbox or radio button (group) that flips on click and raises onChange with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mActive = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		// Without NGUI's optionCanBeNone, a grouped toggle turns off only when another toggle in
		// its group turns on.
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void OnEnable() { mActive.Add(this); }

	void OnDisable() { mActive.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in mActive.ToArray())
				if (t != null && t != this && t.group == group)
				{
					if (t.mStarted) t.Set(false);
					else t.startsActive = false;
				}
		mIsActive = state;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}
