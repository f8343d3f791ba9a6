/*
 * UITweener subclass that moves a UISlider's value from from to to, lerping by the tween factor on
 * each update. The slider is looked up on this object, or else among its children, and then
 * cached. Both Begin overloads start the tween on go. The three-argument one starts from the
 * slider's current value, and a duration of zero or less applies the end value at once and
 * disables the tweener.
 */
using UnityEngine;

public class TweenProgress : UITweener
{
	UISlider mSlider;
	[Range(0f, 1f)]
	public float from = 1f;
	[Range(0f, 1f)]
	public float to = 1f;

	public UISlider cachedSlider
	{
		get
		{
			if (mSlider == null)
			{
				mSlider = GetComponent<UISlider>();
				if(mSlider==null){
					mSlider = GetComponentInChildren<UISlider>();
				}
			}
			return mSlider;
		}
	}

	public float value
	{
		get
		{
			return cachedSlider.value;
		}
		set
		{
			cachedSlider.value = value;
		}
	}

	protected override void OnUpdate(float factor,bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	static public TweenProgress Begin (GameObject go, float duration,float to)
	{
		TweenProgress comp = UITweener.Begin<TweenProgress>(go, duration);
		comp.from = comp.value;
		comp.to = to;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	
	static public TweenProgress Begin (GameObject go, float duration,float from,float to)
	{
		TweenProgress comp = UITweener.Begin<TweenProgress>(go, duration);
		comp.from = from;
		comp.to = to;
		
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
