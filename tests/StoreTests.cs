/*
 * Drives the in-app store through World.Store, OpenIAB and Host.Logs, covering failed and granted
 * purchases, SKU mapping and splitting, coin trades, codes, offer walls and sale packs.
 * OpenIAB.GrantPurchasesForTest decides whether a started purchase is paid. Frame and time steps
 * let billing answers arrive before each assertion.
 */
using System.Collections.Generic;
using System.Linq;
using IAP;
using OnePF;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Finds the row for a SKU among all IAPItem children, inactive ones included; First throws if
	/// there is none.
	/// </summary>
	static IAPItem Row(IAPSKU sku) => UIController.Instance.GetComponentsInChildren<IAPItem>(true).First(r => r.SKU == sku);
	static MainMenuUIState Menu => UIController.Instance.GetComponentInChildren<MainMenuUIState>(true);
	/// <summary>
	/// True while the progress overlay is shown during a billing call.
	/// </summary>
	static bool Progress => UIMessage.Instance.Progress.activeSelf;
	static uint Diamonds => GameController.PlayerDiamond;

	[Fact]
	public void TappingADiamondPackShowsProgressThenTheUnpaidAnswerAlertsFailure()
	{
		World.Reset();
		World.Store();
		Menu.OnStoreButtonClicked();
		World.Frames();
		Assert.IsType<IAPUIState>(World.Current<UIState>());
		var diamonds = Diamonds;
		World.Tap(Row(IAPSKU.DiamondPack1));
		Assert.True(Progress);
		// Two frames later the unpaid answer has arrived: progress is hidden, the failure message
		// shows and no diamonds are added.
		World.Frames(2);
		Assert.False(Progress);
		Assert.Equal("IAPPurchaseFailed", World.Message);
		Assert.Equal(diamonds, Diamonds);
	}

	[Fact]
	public void BillingMapsTheProductsAndSplitsTheInventoryThenTheRowsShowIt()
	{
		World.Reset();
		// An empty product list never makes billing ready, even after three frames.
		World.StoreBilling(new IAPObject[0]);
		World.Frames(3);
		Assert.False(IAPInitialize.IsReady);
		World.Reset();
		int ready = 0;
		// OnReady is subscribed before World.Store, so the count shows it fires exactly once
		// during setup.
		System.Action onReady = () => ready++;
		IAPInitialize.OnReady += onReady;
		World.Store();
		IAPInitialize.OnReady -= onReady;
		Assert.True(IAPInitialize.IsReady);
		Assert.Equal(1, ready);
		// Each shown SKU is mapped to its store id, for example DiamondPack3 to diamond500.
		// DiamondPack2 gets no mapping and its row is hidden.
		Assert.Contains("OpenIAB.mapSku DiamondPack3 com.google.play diamond500", Host.Logs);
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("OpenIAB.mapSku DiamondPack2"));
		// The inventory splits into four visible and three invisible items, in this order.
		Assert.Equal(new[] { IAPSKU.DiamondPack1, IAPSKU.DiamondPack3, IAPSKU.RemoveAds, IAPSKU.DoubleCoins }, IAPInitialize.visible.Select(i => i.SKU));
		Assert.Equal(new[] { IAPSKU.P90, IAPSKU.NewPack, IAPSKU.EpicPack }, IAPInitialize.invisible.Select(i => i.SKU));
		var row = Row(IAPSKU.DiamondPack3);
		Assert.Equal("Price of diamond500", row.PriceLabel.text);
		Assert.Equal("Description of diamond500", row.DescriptionLabel.text);
		Assert.False(Row(IAPSKU.DiamondPack2).gameObject.activeSelf);
		Assert.Equal(new Vector3(200, 0, 0), row.transform.localPosition);
	}

	[Fact]
	public void PaidPurchasesGrantTheirContentsAndRestoreBringsThemBack()
	{
		World.Reset();
		World.Store();
		Menu.OnStoreButtonClicked();
		Localization.dictionary["IAPPurcahseSucceed"] = "Bought {0}";
		OpenIAB.GrantPurchasesForTest = true;
		var diamonds = Diamonds;
		World.Tap(Row(IAPSKU.DiamondPack1));
		// Right after the tap, a second Purchase call returns false.
		Assert.False(IAPInitialize.Purchase(IAPSKU.DiamondPack3));
		World.Frames(3);
		Assert.Equal("Bought diamond100", World.Message);
		World.Answer(true);
		// DiamondPack1 adds 200 diamonds and DiamondPack3 adds another 500, so the total rises by
		// 700, and DiamondPack3 is consumed.
		Assert.Equal(diamonds + 200, Diamonds);
		Assert.True(SaleAddition.IsPaid);
		World.Tap(Row(IAPSKU.DiamondPack3));
		World.Frames(3);
		World.Answer(true);
		Assert.Equal(diamonds + 700, Diamonds);
		Assert.Contains("OpenIAB.consumeProduct DiamondPack3: consumed", Host.Logs);
		// RemoveAds and DoubleCoins hide their rows once bought and are never consumed.
		foreach (var sku in new[] { IAPSKU.RemoveAds, IAPSKU.DoubleCoins })
		{
			World.Tap(Row(sku));
			World.Frames(3);
			World.Answer(true);
			Assert.False(Row(sku).gameObject.activeSelf);
		}
		Assert.True(GameController.RemoveAds && GameController.DoubleCoins);
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("OpenIAB.consumeProduct RemoveAds"));
		OpenIAB.GrantPurchasesForTest = false;
		// With grants off, a direct Purchase still succeeds after 1.2 s. Over the whole test,
		// exactly one purchaseProduct call for RemoveAds is logged.
		Assert.True(IAPInitialize.Purchase(IAPSKU.RemoveAds));
		World.Run(1.2f);
		Assert.Equal("Bought removeads", World.Message);
		World.Answer(true);
		Assert.Single(Host.Logs, l => l.StartsWith("OpenIAB.purchaseProduct RemoveAds"));
		// Clearing the flag and tapping restore must bring RemoveAds back once the progress
		// overlay closes.
		GameController.RemoveAds = false;
		World.Tap(UIController.Instance.GetComponentInChildren<IAPRestore>());
		Assert.True(Progress);
		World.Run(2.5f);
		Assert.False(Progress);
		Assert.Equal("msg-restore-succeed", UIMessage.Instance.DropLabel.text);
		Assert.True(GameController.RemoveAds);
	}

	[Fact]
	public void CoinsItemTradesDiamondsForFiftyTimesTheCoins()
	{
		World.Reset();
		World.Store();
		Menu.OnStoreButtonClicked();
		var item = UIController.Instance.GetComponentInChildren<CoinsItem>();
		// A price of 10 diamonds for 500 coins means fifty coins per diamond.
		Assert.Equal("10", item.PriceLabel.text);
		Assert.Equal("500 lb-result-coins", item.DescriptionLabel.text);
		var cash = GameController.PlayerCash;
		var diamonds = Diamonds;
		World.Tap(item);
		World.Answer(true);
		Assert.Equal(diamonds - 10, Diamonds);
		Assert.Equal(cash + 500, GameController.PlayerCash);
		// Subtracting the current count leaves zero diamonds, so the second trade fails and cash
		// stays at cash + 500.
		GameController.PlusOrMinusPlayerDiamond(-(int)Diamonds);
		World.Tap(item);
		World.Answer(true);
		Assert.Equal("msg-notenoughdiamonds", World.Message);
		Assert.Equal(cash + 500, GameController.PlayerCash);
	}

	[Fact]
	public void StoreScreenLaysOutOffersFirstPayRedeemsCodesOpensOffersAndGoesBack()
	{
		World.Reset();
		var store = World.Store();
		World.Add<TBAPlugin>();
		World.Add<SponsorPayInit>();
		World.Add<AdColonyInit>(null, a => { a.Android_zoneIds = new List<string> { "zone" }; a.Android_v4vcIds = new List<string> { "v4vc" }; });
		var row = Row(IAPSKU.DiamondPack3);
		// Zeroing the row shows that opening the store lays the rows out again, putting this one
		// back at (200, 0, 0).
		row.transform.localPosition = Vector3.zero;
		Menu.OnStoreButtonClicked();
		World.Frames();
		Assert.Equal(new Vector3(200, 0, 0), row.transform.localPosition);
		Assert.Equal("msg-firstpay", UIMessage.Instance.DropLabel.text);
		store.OnOpenBatch();
		// An empty code keeps the batch panel open and starts no request. A non-empty code closes
		// the panel and shows progress until the INVALID answer arrives.
		store.batchCode.text = "";
		store.OnRedeemCode();
		Assert.True(store.batch.activeSelf);
		Assert.False(Progress);
		store.batchCode.text = "CODE1";
		store.OnRedeemCode();
		Assert.False(store.batch.activeSelf);
		Assert.True(Progress);
		Localization.dictionary["INVALID"] = "Invalid code";
		World.Frames(2);
		Assert.False(Progress);
		Assert.Equal("Invalid code", World.Message);
		// Video availability is switched on only for the AdColony call, and the logs record each
		// offer wall's outcome.
		AdColony.SetVideoAvailableForTest(true);
		store.OnAdColonyClick();
		AdColony.SetVideoAvailableForTest(false);
		store.OnTapjoyClick();
		store.OnSponsorPayClick();
		Assert.Contains("AdColony.ShowV4VC v4vc: playing", Host.Logs);
		Assert.Contains("TapjoyPlugin.ShowOffers: offer wall unavailable", Host.Logs);
		Assert.Contains(Host.Logs, l => l.StartsWith("SponsorPayPlugin.LaunchOfferWall"));
		store.OnCloseButtonClicked();
		Assert.IsType<MainMenuUIState>(World.Current<UIState>());
	}

	[Fact]
	public void SalePacksFollowTheirSavedCountersAndAreBoughtThroughBilling()
	{
		World.Reset();
		World.Store();
		// A NewPack value of 2 with a saved counter of 0 makes the new pack available and the epic
		// one not.
		SaleAddition.NewPack = 2;
		xDataPrefs.Set("SaleAddition", "NewPack", 0);
		xDataPrefs.Load("SaleAddition");
		Assert.True(SaleAddition.CanNewPack);
		Assert.False(SaleAddition.AliveEpicPack);
		UIController.Instance.ShowSaleUI();
		var sale = World.Current<SaleUIState>();
		Assert.True(sale.New.activeSelf);
		Assert.False(sale.Epic.activeSelf);
		// Unpaid, the click leaves the sale screen up. Paid, the pack is used up, Xhp07ItemsStock
		// becomes 3 and the main menu returns.
		sale.OnNewButtonClicked();
		World.Frames(2);
		Assert.Same(sale, World.Current<UIState>());
		OpenIAB.GrantPurchasesForTest = true;
		sale.OnNewButtonClicked();
		World.Frames(3);
		Assert.False(SaleAddition.AliveNewPack);
		Assert.Equal(3, xDataPrefs.Get<int>("Items", "Xhp07ItemsStock", 0));
		Assert.IsType<MainMenuUIState>(World.Current<UIState>());
		// With EpicPack at 2, the epic pack stays dead at NewPackTick 2 and becomes available at
		// 3.
		SaleAddition.EpicPack = 2;
		SaleAddition.NewPackTick = 2;
		Assert.False(SaleAddition.AliveEpicPack);
		SaleAddition.NewPackTick = 3;
		Assert.True(SaleAddition.CanEpicPack);
		UIController.Instance.ShowSaleUI();
		Assert.False(sale.New.activeSelf);
		Assert.True(sale.Epic.activeSelf);
		// Starting the epic purchase and then closing the screen still ends on the main menu after
		// three frames.
		sale.OnEpicButtonClicked();
		sale.OnCloseButtonClicked();
		World.Frames(3);
		Assert.IsType<MainMenuUIState>(World.Current<UIState>());
	}
}
