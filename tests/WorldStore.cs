using System.Collections.Generic;
using IAP;
using OnePF;
using UnityEngine;

public static partial class World
{
	static IAPObject Product(IAPSKU sku, string id, bool nonConsumable = false, bool invisible = false) => new IAPObject { SKU = sku, RealStoreSku = id, NonConsumable = nonConsumable, Invisible = invisible };

	// The game's products: DiamondPack2 has no product id on this store; the sale packs are invisible.
	public static IAPObject[] StoreProducts => new[] { Product(IAPSKU.DiamondPack1, "diamond100"), Product(IAPSKU.DiamondPack2, null), Product(IAPSKU.DiamondPack3, "diamond500"),
		Product(IAPSKU.RemoveAds, "removeads", true), Product(IAPSKU.DoubleCoins, "doublecoins", true), Product(IAPSKU.P90, "p90", true, true),
		Product(IAPSKU.NewPack, "newpack", false, true), Product(IAPSKU.EpicPack, "epicpack", false, true) };

	// Billing as the first scene holds it, unpaid.
	public static IAPInitialize StoreBilling(IAPObject[] products = null)
	{
		OpenIAB.GrantPurchasesForTest = false;
		return Add<IAPInitialize>(null, i => i.iapList = new List<IAPObject>(products ?? StoreProducts));
	}

	// The UI root at the main menu, with the store screen (IAPItems over a grid of IAPItem rows,
	// IAPRestore, a CoinsItem row for 10 diamonds) and the sale screen, then billing.
	public static IAPUIState Store()
	{
		UI(typeof(LoginUIState), typeof(MainMenuUIState), typeof(IAPUIState), typeof(SaleUIState));
		UIController.Instance.StateMachine.changeState<MainMenuUIState>();
		var store = UIController.Instance.GetComponentInChildren<IAPUIState>(true);
		var items = Add<IAPItems>(store.gameObject, i =>
		{
			i.iapGrid = Obj("Grid", i.gameObject).AddComponent<UIGrid>();
			foreach (var sku in new[] { IAPSKU.DiamondPack1, IAPSKU.DiamondPack2, IAPSKU.DiamondPack3, IAPSKU.RemoveAds, IAPSKU.DoubleCoins })
				Add<IAPItem>(i.iapGrid.gameObject, r => r.SKU = sku, sku.ToString());
		});
		store.iapGrid = items.iapGrid;
		Add<IAPRestore>(store.gameObject);
		Add<CoinsItem>(store.gameObject, c => c.item = new CoinsItem.CoinsItemModel { diamondPrice = 10 });
		StoreBilling();
		Frames(3);
		return store;
	}
}
