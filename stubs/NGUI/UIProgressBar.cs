// Stand-in for NGUI's UIProgressBar and UISlider: a 0..1 value shown by the foreground widget; a change raises onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			UISprite fill = foregroundWidget as UISprite;
			if (fill != null) fill.fillAmount = val;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}
