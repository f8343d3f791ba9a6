/*
 * Holds at most one instantiated copy of a prefab as a child of this transform, for the slot given
 * in the inspector.
 */
using UnityEngine;

/// <summary>
/// Attach this script to any game object which you want to use as an attachment point for items.
/// For example you can create a "Hand" and attach this script to it, specifying "RightHand" as the
/// attachment point. Inventory system will instantiate and parent items of the appropriate type to
/// this attachment point whenever and item is equipped in that slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// The equipment slot this point serves.
	/// </summary>
	public InvBaseItem.Slot slot;

	/// <summary>
	/// The prefab last passed to Attach; used to tell whether a call changes anything.
	/// </summary>
	GameObject mPrefab;
	/// <summary>
	/// The live copy of mPrefab parented here, or the copy last destroyed.
	/// </summary>
	GameObject mChild;

	/// <summary>
	/// Attach an item to this point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Calling again with the same prefab keeps the existing child rather than creating a new
		// copy.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;
			// The old copy is destroyed before any new one is made. Passing null therefore only
			// removes the current child.
			if (mChild != null) GameObject.Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = GameObject.Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform et = mChild.transform;
				// After parenting, local position and rotation are reset to identity and scale to
				// one. The child then sits exactly on this point and follows its transform.
				et.parent = t;
				et.localPosition = Vector3.zero;
				et.localRotation = Quaternion.identity;
				et.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
