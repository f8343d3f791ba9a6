// Stand-in for NGUI's inventory example UIItemSlot: shows the item a slot observes; a click picks it up or drops the carried item into the slot.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;

	static InvGameItem mDraggedItem;

	InvGameItem mItem;
	string mText;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	protected void OnClick()
	{
		if (mDraggedItem != null) OnDrop(null);
		else if (mItem != null) mDraggedItem = Replace(null);
	}

	protected void OnDrag(Vector2 delta)
	{
		if (mDraggedItem == null && mItem != null) mDraggedItem = Replace(null);
	}

	protected void OnDrop(GameObject go)
	{
		mDraggedItem = Replace(mDraggedItem);
	}

	protected void Update()
	{
		InvGameItem i = observedItem;
		if (mItem == i) return;
		mItem = i;
		InvBaseItem baseItem = i != null ? i.baseItem : null;
		if (label != null)
		{
			if (mText == null) mText = label.text;
			label.text = i != null ? i.name : mText;
		}
		if (icon != null)
		{
			icon.enabled = baseItem != null && baseItem.iconAtlas != null;
			if (!icon.enabled) return;
			icon.atlas = baseItem.iconAtlas;
			icon.spriteName = baseItem.iconName;
			icon.MakePixelPerfect();
		}
	}
}
