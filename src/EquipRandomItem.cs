/*
 * On click, builds one random item from the first database list and equips it on the linked
 * InvEquipment.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// With no linked equipment or an empty list, the click does nothing.
		if (equipment == null) return;

		List<InvBaseItem> choices = InvDatabase.list[0].items;
		if (choices.Count == 0) return;
		
		int qualities = 12;
		int id = Random.Range(0, choices.Count);
		InvBaseItem bi = choices[id];
		// The chosen list index is also passed as the ID to InvGameItem.
		InvGameItem item = new InvGameItem(id, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualities);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
