/*
 * Wraps a UISlider used as a gun stat bar: callers set its fill, a secondary slider's fill, the
 * label text, visibility, and the bar width as a fraction of its starting width. The setters that
 * use cached state call Init first if Awake has not run yet.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class FPSGunSlider : MonoBehaviour
{
	private UISlider slider;
	public UISlider subSlider;
	private int defaultLenght;
	public UILabel label=null;
	private GameObject m_GameObject;
	// Use this for initialization
	void Awake()
	{
		if(m_GameObject==null)
		{
			Init();
		}
	}

	void Init()
	{
		slider = GetComponent<UISlider>();
		if(label==null)
		{
			label=GetComponentInChildren<UILabel>();
		}
		m_GameObject=gameObject;

		defaultLenght = slider.backgroundWidget.width;
	}


	public void SetSliderLength(float targetLengthPencentage)
	{
				if(m_GameObject==null)
				{
					Init();
				}
				// Width scales the width captured in Init: with 200 and 0.5 the background becomes
				// 100; inputs outside 0..1 are clamped.
				int targetLength = Mathf.RoundToInt(Mathf.Clamp01(targetLengthPencentage) * defaultLenght);
				slider.backgroundWidget.width = targetLength;
	}

	public void SetSubSliderValue(float subSliderValuePencentage)
	{
		subSlider.value = Mathf.Clamp01(subSliderValuePencentage);
	}

	public void SetSliderValue(float sliderValuePencentage)
	{
		if(m_GameObject==null)
		{
			Init();
		}
		slider.value = Mathf.Clamp01(sliderValuePencentage);
	}

	public void SetLabelText(string localizedText)
	{

		label.text = localizedText;
	}

	public void SetActive(bool isActive)
	{
		if(m_GameObject==null)
		{
			Init();
		}
		m_GameObject.SetActive(isActive);
	}
}
