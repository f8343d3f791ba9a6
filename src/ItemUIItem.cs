/*
 * Grid row for a consumable item. It keeps a typed ItemModel reference, shows the stock, and
 * passes selection and coin purchases to the shared controller.
 */
using UnityEngine;

public class ItemUIItem : AbstractUIItem {
	public UILabel StockLabel;

	ItemModel item;

	public override BaseItemModel Item {
		get {
			return base.Item;
		}
		set {
			base.Item = value;
			// A value that is not an ItemModel leaves item null.
			item = base.Item as ItemModel;
		}
	}

	public override void RefreshUI() {
		base.RefreshUI();
		StockLabel.text = string.Format(Localization.Get("Stock:{0}"), item.ItemsStock);
	}
	
	public override void OnToggleItemsValueChange() {
		if(CheckedToggle.value) {
			controller.ShowItemInfo(item);
		}
	}


	public override void OnPurchaseWithCoinsButtonClicked(GameObject o) {
		CheckedToggle.value = true;
		controller.PurchaseWithCoins(item, this);
	}
}
