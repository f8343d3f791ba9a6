// Stand-in for NGUI's UIAtlas: the sprites and material of one texture; a replacement atlas answers in its place.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	Material mMaterial;

	public Material spriteMaterial
	{
		get { return replacement != null ? replacement.spriteMaterial : mMaterial; }
		set
		{
			if (replacement != null) replacement.spriteMaterial = value;
			else mMaterial = value;
		}
	}

	public UISpriteData GetSprite(string name)
	{
		return replacement != null ? replacement.GetSprite(name) : spriteList.Find(s => s.name == name);
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}
