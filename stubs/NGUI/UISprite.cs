// Stand-in for NGUI's UISprite: a widget drawing a named sprite of an atlas, optionally partly filled.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	float mFill = 1f;

	public float fillAmount
	{
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sd == null) return;
		width = sd.width;
		height = sd.height;
	}
}
