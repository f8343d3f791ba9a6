using System;
using UnityEngine;

/// <summary>
/// Shows and hides panels with NGUI tweens: alpha fades, or drops (fade while scaling down from
/// DropScale to 1, and back up on hide). A hidden panel ends inactive; callbacks run when the
/// tween ends. A new show or hide on a panel replaces the callback of the one still running.
/// </summary>
public static class UIPanelSwitcher
{
	const float AlphaDuration = 0.25f;
	const float DropDuration = 0.4f;
	const float DropScale = 1.5f;

	public static void AlphaShow(GameObject go, float delay, Action callBack = null)
	{
		Show(go, delay, AlphaDuration, false, callBack);
	}

	public static void AlphaHide(GameObject go, Action callBack = null)
	{
		Hide(go, AlphaDuration, false, callBack);
	}

	public static void AlphaSwitch(GameObject from, GameObject to, Action callBack = null)
	{
		AlphaHide(from);
		AlphaShow(to, 0f, callBack);
	}

	public static void DropShow(GameObject go, float delay, Action callBack = null)
	{
		Show(go, delay, DropDuration, true, callBack);
	}

	public static void DropHide(GameObject go, Action callBack = null)
	{
		Hide(go, DropDuration, true, callBack);
	}

	public static void DropSwitch(GameObject from, GameObject to, Action callBack = null)
	{
		DropSwitch(new GameObject[] { from }, to, callBack);
	}

	/// <summary>
	/// Drops every source panel out, then drops the target in.
	/// </summary>
	public static void DropSwitch(GameObject[] froms, GameObject to, Action callBack = null)
	{
		int pending = froms.Length;
		if (pending == 0) {
			DropShow(to, 0f, callBack);
			return;
		}
		foreach (GameObject from in froms) {
			DropHide(from, () => {
				if (--pending == 0) DropShow(to, 0f, callBack);
			});
		}
	}

	static void Show(GameObject go, float delay, float duration, bool drop, Action callBack)
	{
		bool wasHidden = !go.activeSelf;
		go.SetActive(true);
		TweenAlpha alpha = TweenAlpha.Begin(go, duration, 1f);
		alpha.delay = delay;
		if (wasHidden) alpha.from = 0f;
		if (drop) {
			if (wasHidden) go.transform.localScale = Vector3.one * DropScale;
			TweenScale.Begin(go, duration, Vector3.one).delay = delay;
		}
		EventDelegate.Set(alpha.onFinished, () => {
			if (callBack != null) callBack();
		});
	}

	static void Hide(GameObject go, float duration, bool drop, Action callBack)
	{
		if (!go.activeInHierarchy) {
			go.SetActive(false);
			if (callBack != null) callBack();
			return;
		}
		TweenAlpha alpha = TweenAlpha.Begin(go, duration, 0f);
		if (drop) TweenScale.Begin(go, duration, Vector3.one * DropScale);
		EventDelegate.Set(alpha.onFinished, () => {
			go.SetActive(false);
			if (callBack != null) callBack();
		});
	}
}
