// Stand-in for NGUI's inventory example InvBaseItem: an item kind of a database (slot, level range, attachment prefab, icon).
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
	public Color color = Color.white;
	public UIAtlas iconAtlas;
	public string iconName = "";
}
