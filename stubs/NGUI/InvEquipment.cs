// Stand-in for NGUI's inventory example InvEquipment: the items worn per slot; equipping attaches the item's prefab at the matching InvAttachmentPoint below.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None)
		{
			if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot");
			return item;
		}
		if (baseItem != null && baseItem.slot != slot) return item;
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		// InvAttachmentPoint lives in the game's assembly, so it is reached by name.
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
		{
			System.Type t = mb.GetType();
			if (t.Name != "InvAttachmentPoint" || (InvBaseItem.Slot)t.GetField("slot").GetValue(mb) != slot) continue;
			GameObject go = t.GetMethod("Attach").Invoke(mb, new object[] { baseItem != null ? baseItem.attachment : null }) as GameObject;
			Renderer ren = go != null ? go.GetComponent<Renderer>() : null;
			if (ren != null) ren.material.color = baseItem.color;
		}
		return prev;
	}

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		if (item.baseItem == null)
		{
			Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
			return item;
		}
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return slot == InvBaseItem.Slot.None ? null : mItems[(int)slot - 1];
	}
}
