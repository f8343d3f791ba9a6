using UnityEngine;

/// <summary>
/// A shop row for a gun, turret or item: a gun not yet bought offers coins and diamonds, an item
/// always offers coins and shows its stock; guns and turrets show their level and equipped mark.
/// </summary>
public class GunUIItem : AbstractUIItem
{
	public GameObject PurchaseWithDiamondsButton;
	public UILabel DiamondPriceLabel;
	public UILabel LevelLabel;
	public GameObject EquipedMark;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get(PurchaseWithDiamondsButton).onClick = OnPurchaseWithDiamondsButtonClicked;
	}

	public override void RefreshUI()
	{
		base.RefreshUI();
		if (!ShouldActive) return;
		TulletModel tullet = Item as TulletModel;
		GunModel gun = Item as GunModel;
		ItemModel stock = Item as ItemModel;
		bool forSale = gun != null && !gun.IsPurchased;
		PurchaseWithCoinsButton.SetActive(forSale || stock != null);
		PurchaseWithDiamondsButton.SetActive(forSale);
		if (forSale) DiamondPriceLabel.text = string.Format("{0:N0}", UserDocument.ConverCashToDiamond(gun.Price));
		LevelLabel.text = tullet != null ? string.Format(Localization.Get("Lv.{0}"), tullet.CurrentLevel)
			: string.Format(Localization.Get("Stock:{0}"), stock.ItemsStock);
		EquipedMark.SetActive(tullet != null && tullet.IsEquiped);
	}

	public void OnPurchaseWithDiamondsButtonClicked(GameObject o)
	{
		GunModel gun = Item as GunModel;
		if (gun == null) return;
		CheckedToggle.value = true;
		if (controller != null) controller.PurchaseWithDiamonds(gun, this);
		else shop.PurchaseWithDiamonds(gun, this);
	}
}
