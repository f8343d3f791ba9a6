using UnityEngine;

/// <summary>
/// One row of the shop grid: a checkable toggle that shows its model in the info panel, its name,
/// icon and coin price, and a buy-with-coins button. The row belongs to the ChooseGunUIState that
/// sets controller, or else to the older GunsUIController above it.
/// </summary>
public abstract class AbstractUIItem : MonoBehaviour
{
	public ChooseGunUIState controller;
	public UIToggle CheckedToggle;
	public UILabel NameLabel;
	public UISprite Icon;
	public UILabel PriceLabel;
	public GameObject PurchaseWithCoinsButton;
	protected GunsUIController shop;
	BaseItemModel item;

	public virtual BaseItemModel Item
	{
		get { return item; }
		set { item = value; }
	}

	/// <summary>
	/// Whether the row is in use; RefreshUI shows or hides it accordingly.
	/// </summary>
	public bool ShouldActive { get; set; }

	protected virtual void Awake()
	{
		EventDelegate.Add(CheckedToggle.onChange, OnToggleItemsValueChange);
		UIEventListener.Get(PurchaseWithCoinsButton).onClick = OnPurchaseWithCoinsButtonClicked;
	}

	// At Start, since a pooled row wakes when instantiated, before it is put under the shop's grid.
	void Start()
	{
		shop = NGUITools.FindInParents<GunsUIController>(transform);
	}

	public virtual void RefreshUI()
	{
		gameObject.SetActive(ShouldActive);
		if (!ShouldActive) return;
		NameLabel.text = Localization.Get(item.ID);
		Icon.spriteName = item.ID;
		PriceLabel.text = string.Format("{0:N0}", item.Price);
	}

	/// <summary>
	/// Checks the row; an already checked row shows its model again.
	/// </summary>
	public void SetSelected()
	{
		if (CheckedToggle.value) OnToggleItemsValueChange();
		else CheckedToggle.value = true;
	}

	public virtual void OnToggleItemsValueChange()
	{
		if (CheckedToggle.value) {
			if (controller != null) controller.ShowInfo(item);
			else shop.ShowInfo(item);
		}
	}

	public virtual void OnPurchaseWithCoinsButtonClicked(GameObject o)
	{
		CheckedToggle.value = true;
		if (controller != null) controller.PurchaseWithCoins(item, this);
		else shop.PurchaseWithCoins(item, this);
	}
}
