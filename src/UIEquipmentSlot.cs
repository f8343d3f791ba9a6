/*
 * Ties an item slot to one slot of an InvEquipment. Reads and swaps go through that equipment, and
 * with no equipment linked the slot appears empty.
 */
using UnityEngine;

/// <summary>
/// Equipment slot -- just like the item slot, but can be filled or emptied by InvEquipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Returns null when no equipment is linked, so the slot shows nothing.
	/// </summary>
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Retrieve the item from the storage.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return equipment != null ? equipment.Replace(slot, item) : item; }
}
