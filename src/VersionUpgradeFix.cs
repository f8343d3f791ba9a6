/// <summary>
/// Performs a one-time refund through xDataPrefs. It reads the stock counts of four item IDs from
/// the "Items" add-on, sets each count to zero and adds count times price to the player's cash. A
/// stored flag is read once when the class loads and set when the refund runs, so it happens only
/// once. For example, 3 of Xhp04 refunds 3 × 1800 = 5400.
/// </summary>
public class VersionUpgradeFix {

	public VersionUpgradeFix () {}

	private static bool isRemoveItemsUpgradeFixed = xDataPrefs.Get<bool> ("Items", "isRemoveItemsUpgradeFixed", false);

	public static void RemoveItemsUpgreadeFix () {
		if (!isRemoveItemsUpgradeFixed) {
			isRemoveItemsUpgradeFixed = true;
			int payBack = 0;
			payBack += ItemsPayback ("Xhp01", 500);
			payBack += ItemsPayback ("Xhp04", 1800);
			payBack += ItemsPayback ("Xhp05", 500);
			payBack += ItemsPayback ("Xhp06", 500);
			xDataPrefs.Set ("Items", "isRemoveItemsUpgradeFixed", true);
			if (payBack > 0) {
				GameController.PlusOrMinusPlayerCash (payBack);
				UIMessage.ShowAlert ("msg-removeitemsupgrade", null, false);
			}
		}
	}

	private static int ItemsPayback (string ID, int price) {
		var count = xDataPrefs.Get<int> ("Items", ID + "ItemsStock", 0);		
		SetItemsCount (ID);
		return count * price;
	}

	private static void SetItemsCount (string ID) {
		xDataPrefs.Set ("Items", ID + "ItemsStock", 0);
	}

}
