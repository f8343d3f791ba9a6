// Stand-in for NGUI's inventory example InvDatabase: the enabled item databases; an item's 32-bit id is database id << 16 | item id16.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static List<InvDatabase> list
	{
		get
		{
			mList.RemoveAll(db => db == null);
			return mList;
		}
	}

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		int dbID = id32 >> 16, id16 = id32 & 0xFFFF;
		InvDatabase db = list.Find(d => d.databaseID == dbID);
		return db != null ? db.items.Find(i => i.id16 == id16) : null;
	}
}
