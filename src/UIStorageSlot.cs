/*
 * Ties an item slot to one numbered position in a UIItemStorage, reading and swapping items
 * through it.
 */
using UnityEngine;

/// <summary>
/// Linkage between the UI and the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	/// <summary>
	/// Position inside the storage; it defaults to the first position.
	/// </summary>
	public int slot = 0;

	/// <summary>
	/// Item retrieved from the storage slot.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the item in the storage slot.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
