using System;
using IAP;

/// <summary>
/// Sale packs (P90, New, Epic) and the first-pay bonus. Counters are saved with xDataPrefs:
/// a pack's counter counts game overs while it is on offer (set back to 1 when a session's map
/// opens) and is -1 once bought; NewPackTick counts game overs after the New pack was bought.
/// </summary>
public static class SaleAddition
{
	const string Index = "SaleAddition";
	const string P90Gun = "P90";
	// The Epic pack is offered this many game overs after the New pack was bought.
	const int EpicAfterNewPack = 3;
	static readonly string[] PackItems = { "Xhp01", "Xhp02", "Xhp03", "Xhp04", "Xhp05", "Xhp06", "Xhp07" };

	public static event Action RefreshGuns;
	public static event Action RefreshItems;

	static int Get(string key) { return xDataPrefs.Get<int>(Index, key, 0); }
	static void Set(string key, object value) { xDataPrefs.Set(Index, key, value); xDataPrefs.SaveAll(); }

	// 0 before the first game over, 1 while the P90 offer is due, 2 once offered.
	public static int P90 { get { return Get("P90"); } set { Set("P90", value); } }
	public static int NewPack { get { return Get("NewPack"); } set { Set("NewPack", value); } }
	public static int NewPackTick { get { return Get("NewPackTick"); } set { Set("NewPackTick", value); } }
	public static int EpicPack { get { return Get("EpicPack"); } set { Set("EpicPack", value); } }

	// Set after the first diamond purchase, which paid double.
	public static bool IsPaid { get { return xDataPrefs.Get<bool>(Index, "IsPaid", false); } set { Set("IsPaid", value); } }

	public static bool AliveNewPack { get { return NewPack != -1; } }
	public static bool AliveEpicPack { get { return EpicPack != -1 && NewPack == -1 && NewPackTick >= EpicAfterNewPack; } }

	// A live pack pops up once a session, after its first game over (the second in the first session).
	public static bool CanNewPack { get { return AliveNewPack && NewPack == 2; } }
	public static bool CanEpicPack { get { return AliveEpicPack && EpicPack == 2; } }

	public static void FirstPay()
	{
		if (!IsPaid)
			UIMessage.ShowDropDownMessage("msg-firstpay");
	}

	// The P90 is offered once, in the gun shop after the first game over.
	public static void BuyP90()
	{
		if (P90 == 1 && IAPInitialize.IsReady)
		{
			P90 = 2;
			Buy(IAPSKU.P90, () =>
			{
				xDataPrefs.Set("Guns", P90Gun + "IsPurchased", true);
				xDataPrefs.SaveAll();
				if (RefreshGuns != null) RefreshGuns();
			}, null);
		}
	}

	public static void BuyNewPack(Action<bool> callback)
	{
		Buy(IAPSKU.NewPack, () => { NewPack = -1; GiveItems(3); }, callback);
	}

	public static void BuyEpicPack(Action<bool> callback)
	{
		Buy(IAPSKU.EpicPack, () => { EpicPack = -1; GiveItems(10); }, callback);
	}

	static void Buy(IAPSKU sku, Action grant, Action<bool> callback)
	{
		bool started = IAPInitialize.IsReady && IAPInitialize.Purchase(sku, (ok, result) =>
		{
			if (ok) grant();
			if (callback != null) callback(ok);
		});
		if (!started && callback != null)
			callback(false);
	}

	static void GiveItems(int count)
	{
		foreach (var id in PackItems)
		{
			ItemModel item;
			if (GameController.GamingItems != null && GameController.GamingItems.TryGetValue(id, out item))
				item.ItemsStock += count;
			else
				xDataPrefs.Set("Items", id + "ItemsStock", xDataPrefs.Get<int>("Items", id + "ItemsStock", 0) + count);
		}
		xDataPrefs.SaveAll();
		if (RefreshItems != null) RefreshItems();
	}
}
