/*
 * Checks the gun shop through World.Shop and World.OldShop. Tests tap rows, tabs and buttons, and
 * answer the confirmation messages with World.Answer. They then assert on cash, diamonds, the
 * xDataPrefs keys saved under Guns and Items, and what the shop shows. Ids reads the item IDs of
 * the visible rows, G finds a gun in a list by ID, and NoExceptions requires that no logged line
 * starts with Exception. The CaculateGunProperties formulas are also checked on their own for
 * growth per level.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using CGP = CaculateGunProperties;

public class GunShopTests
{
	static string[] Ids(Component shop) => World.ShopRows(shop).Select(r => r.Item.ID).ToArray();
	static GunModel G(System.Collections.Generic.List<GunModel> guns, string id) => guns.Find(g => g.ID == id);
	static void NoExceptions() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));

	[Fact]
	public void ShopSellsAGunEquipsItAndStartsTheGame()
	{
		World.Reset();
		GameController.CurrentPlayingMap = GameMap.Map2;
		// The confirm text puts the price in {0} and the gun name in {1}.
		Localization.dictionary["PurchaseGunWithCoinsConfrom"] = "Buy {1} for {0}?";
		var shop = World.Shop();
		Assert.Equal(new[] { "M40", "AWP", "Barrett" }, Ids(shop));
		Assert.Equal("M40", shop.ItemName.text);
		uint cash = GameController.PlayerCash;
		// Row 1 is AWP. Buying it for 12000 coins leads to an equip offer, and yes puts AWP in the
		// first equipped slot and unequips M40.
		World.Tap(World.ShopRows(shop)[1].PurchaseWithCoinsButton);
		Assert.Equal("Buy AWP for 12000?", World.Message);
		World.Answer(true);
		Assert.Equal(cash - 12000, GameController.PlayerCash);
		Assert.Equal("EquipedNowAfterPurchase", World.Message);
		World.Answer(true);
		Assert.True(xDataPrefs.Get<bool>("Guns", "M40IsEquiped", true) == false && shop.EquipedGunsUISprite[0].spriteName == "AWP");
		shop.StartTheGame();
		// Starting the game hands the equipped guns and the turret to GameController and switches
		// the UI to EmptyUIState. It also loads the Loading scene, aimed at Map2 from
		// CurrentPlayingMap.
		Assert.Equal(new[] { "AWP", "UZI", "RPG7" }, GameController.GunsUsing.Select(g => g.ID));
		Assert.Equal("Turret", GameController.TulletUsing.ID);
		Assert.IsType<EmptyUIState>(World.Current<UIState>());
		Assert.Contains(("Loading", false), Host.LoadedScenes);
		Assert.Equal("Map2", LoadingManager.loadingSceneName);
		NoExceptions();
	}

	[Fact]
	public void AwakeLoadsSavedStateRegistersItemsFirstOfAnIdAndShowsTheEquippedGuns()
	{
		World.Reset();
		xDataPrefs.Set("Guns", "AWPIsPurchased", true);
		xDataPrefs.Set("Guns", "AWPIsEquiped", true);
		xDataPrefs.Set("Guns", "M40IsEquiped", false);
		xDataPrefs.Set("Guns", "P90GunLevel", 3);
		xDataPrefs.Set("Items", "Xhp02ItemsStock", 4);
		// The extra item reuses ID Xhp02. Only the first item of each ID is registered, so seven
		// items remain and Xhp02 stays shop.items[1] with its saved stock of 4.
		var shop = World.Shop(false, s => s.items.Add(new ItemModel { ID = "Xhp02", Name = "copy", description = "" }));
		var awp = G(shop.guns, "AWP");
		Assert.True(awp.IsPurchased && awp.IsEquiped && !G(shop.guns, "M40").IsEquiped);
		Assert.Equal(3, G(shop.guns, "P90").CurrentLevel);
		Assert.Equal(7, GameController.GamingItems.Count);
		Assert.Same(shop.items[1], GameController.GamingItems["Xhp02"]);
		Assert.Equal(4, shop.items[1].ItemsStock);
		Assert.Equal(new[] { "AWP", "UZI", "RPG7" }, shop.EquipedGunsUISprite.Select(s => s.spriteName));
		NoExceptions();
	}

	[Fact]
	public void TabsListEachKindAndTheInfoPanelShowsStatsAndTheUpgradePrice()
	{
		World.Reset();
		var shop = World.Shop();
		var m40 = G(shop.guns, "M40");
		var slider = shop.DamageSlider.GetComponent<UISlider>();
		// The damage bar's background width is the max-level damage as a percentage of 320, and
		// its value is current damage over max-level damage.
		Assert.Equal(Mathf.RoundToInt(m40.MaxLevelDamage / 320 * 100), slider.backgroundWidget.width);
		Assert.Equal(m40.CurrentDamage / m40.MaxLevelDamage, slider.value, 4);
		Assert.Equal(string.Format("{0:0.#} >> [FFD701]{1:0.#}[-]", m40.CurrentDamage, m40.NextLevelDamage), shop.DamageSlider.label.text);
		Assert.Equal(m40.CurrentMaxAmmo / m40.MaxLevelMaxAmmo, shop.AmmoSlider.GetComponent<UISlider>().value, 4);
		// Reload is scored against 5 s as (5 - current) / (5 - max level), so a shorter reload
		// fills more of the bar.
		Assert.Equal((5 - m40.CurrentReloadDuration) / (5 - m40.MaxLevelReloadDuration), shop.ReloadDurationSlider.GetComponent<UISlider>().value, 4);
		Assert.True(shop.UpgradeButton.activeSelf);
		// The level-0 upgrade price of 1500 is shown with thousands separators.
		Assert.Equal(string.Format("{0:N0}", 1500), shop.UpgradeButton.GetComponentInChildren<UILabel>().text);
		Assert.StartsWith("M40", shop.ViewPortCamera.transform.GetChild(0).GetChild(0).name);
		var awp = World.ShopRows(shop)[1];
		Assert.True(awp.PurchaseWithCoinsButton.activeSelf && awp.PurchaseWithDiamondsButton.activeSelf);
		Assert.Equal("240", awp.DiamondPriceLabel.text);
		World.Tap(awp.CheckedToggle);
		Assert.Equal("AWP", shop.ItemName.text);
		// Selecting a gun that isn't owned hides the upgrade button.
		Assert.False(shop.UpgradeButton.activeSelf);
		World.ShopTab(shop, "SecondaryGun");
		Assert.Equal(new[] { "UZI", "P90" }, Ids(shop));
		Assert.Equal("UZI", shop.ItemName.text);
		World.ShopTab(shop, "RPG");
		Assert.Equal(new[] { "RPG7", "M202" }, Ids(shop));
		World.ShopTab(shop, "Items");
		Assert.Equal(Enumerable.Range(1, 7).Select(i => "Xhp0" + i), Ids(shop));
		Assert.Equal("desc-Xhp01", shop.ItemDescription.text);
		// Items show a description instead of stat bars, have no upgrade, and show their stock as
		// Stock:n.
		Assert.True(shop.ItemDescription.enabled && !shop.DamageSlider.gameObject.activeSelf && !shop.UpgradeButton.activeSelf);
		Assert.Equal("Stock:0", World.ShopRows(shop)[0].LevelLabel.text);
		World.ShopTab(shop, "Tullets");
		var turret = World.ShopRows(shop).Single();
		// The turret tab shows a single row at Lv.0 with no buy buttons, and only the damage bar
		// and the upgrade button.
		Assert.Equal("Lv.0", turret.LevelLabel.text);
		Assert.False(turret.PurchaseWithCoinsButton.activeSelf || turret.PurchaseWithDiamondsButton.activeSelf);
		Assert.True(shop.DamageSlider.gameObject.activeSelf && !shop.AmmoSlider.gameObject.activeSelf && shop.UpgradeButton.activeSelf);
		// An FPSGunSlider on an inactive object still sets the slider value straight away.
		var idle = World.Obj("Slider", null, false);
		idle.AddComponent<UISlider>().backgroundWidget = idle.AddComponent<UISprite>();
		idle.AddComponent<FPSGunSlider>().SetSliderValue(0.5f);
		Assert.Equal(0.5f, idle.GetComponent<UISlider>().value);
		NoExceptions();
	}

	[Fact]
	public void BuyingItemsAddsStockWithDiamondsConvertsAndTooLittleMoneyOffersTheStore()
	{
		World.Reset();
		var shop = World.Shop();
		World.ShopTab(shop, "Items");
		uint cash = GameController.PlayerCash;
		// Row 2 of Items is Xhp03 at 700 coins. Buying it needs no further message and adds one to
		// its saved stock.
		World.Tap(World.ShopRows(shop)[2].PurchaseWithCoinsButton);
		World.Answer(true);
		Assert.Null(World.Message);
		Assert.Equal(cash - 700, GameController.PlayerCash);
		Assert.Equal(1, xDataPrefs.Get<int>("Items", "Xhp03ItemsStock", 0));
		Assert.Equal("Stock:1", World.ShopRows(shop)[2].LevelLabel.text);
		// A separately built ItemUIItem row for Xhp07. Tapping buy first shows its description,
		// and yes then raises its stock label to 1.
		var row = World.ShopRow<ItemUIItem>(shop.gameObject, "ItemRow", shop);
		row.Item = shop.items[6];
		row.ShouldActive = true;
		row.RefreshUI();
		World.Frames(1);
		World.Tap(row.PurchaseWithCoinsButton);
		Assert.Equal("desc-Xhp07", shop.ItemDescription.text);
		World.Answer(true);
		Assert.Equal("Stock:1", row.StockLabel.text);
		World.ShopTab(shop, "SniperRifle");
		uint diamonds = GameController.PlayerDiamond;
		// AWP is bought for 240 diamonds. Declining the equip offer leaves it purchased but
		// unequipped, brings PlayerInfo.PurchasedGuns to 4, and advances the first achievement to
		// 4.
		World.Tap(World.ShopRows(shop)[1].PurchaseWithDiamondsButton);
		Assert.Equal("PurchaseGunWithDiamonsConfrom", World.Message);
		World.Answer(true);
		World.Answer(false);
		Assert.Equal(diamonds - 240, GameController.PlayerDiamond);
		Assert.True(G(shop.guns, "AWP").IsPurchased && !G(shop.guns, "AWP").IsEquiped && xDataPrefs.Get<bool>("Guns", "AWPIsPurchased", false));
		Assert.Equal(4, PlayerInfo.PurchasedGuns);
		Assert.Equal(4, AchievementManager.Instance.Achievements[0].Current);
		Assert.False(World.ShopRows(shop)[1].PurchaseWithCoinsButton.activeSelf);
		// Cash is emptied. A buy that cannot be paid shows msg-notenoughcoins, and yes opens the
		// IAP state.
		GameController.PlusOrMinusPlayerCash(-(int)GameController.PlayerCash);
		World.Tap(World.ShopRows(shop)[2].PurchaseWithCoinsButton);
		World.Answer(true);
		Assert.Equal("msg-notenoughcoins", World.Message);
		World.Answer(true);
		Assert.IsType<IAPUIState>(World.Current<UIState>());
		NoExceptions();
	}

	[Fact]
	public void UpgradingToTheTopFollowsTheRulesHidesTheButtonAndReports()
	{
		World.Reset();
		var shop = World.Shop();
		var m40 = G(shop.guns, "M40");
		for(int level = 1; level <= 5; level++)
		{
			uint cash = GameController.PlayerCash;
			// Each step costs CaculateUpgradeProce at the level before the upgrade, with base
			// 1500. Level 5 is the top, after which the button hides and the damage label shows
			// Max.
			int price = CGP.CaculateUpgradeProce(level - 1, 1500);
			World.Tap(shop.UpgradeButton);
			Assert.Equal("UpgradeGunConfrom", World.Message);
			World.Answer(true);
			Assert.Equal(cash - price, GameController.PlayerCash);
			Assert.Equal(level, xDataPrefs.Get<int>("Guns", "M40GunLevel", 0));
			Assert.Equal(CGP.CaculateGunDamage(level, 100, GunTypes.SniperRifle), m40.CurrentDamage);
			Assert.Equal(level < 5, shop.UpgradeButton.activeSelf);
		}
		Assert.Equal(string.Format("{0:0.#} [FFD701]Max[-]", m40.CurrentDamage), shop.DamageSlider.label.text);
		// Reaching the top level completes the second achievement, and no message is left open.
		Assert.True(AchievementManager.Instance.Achievements[1].IsCompleted);
		Assert.Null(World.Message);
		NoExceptions();
	}

	[Fact]
	public void VersionUpgradeFixPaysBackTheRemovedItemsOnce()
	{
		World.Reset();
		// Resets the private static once-flag so that the fix runs in this test.
		typeof(VersionUpgradeFix).GetField("isRemoveItemsUpgradeFixed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		foreach(var (id, n) in new[] { ("Xhp01", 2), ("Xhp02", 5), ("Xhp04", 1), ("Xhp06", 3) }) xDataPrefs.Set("Items", id + "ItemsStock", n);
		uint cash = GameController.PlayerCash;
		var shop = World.Shop();
		Assert.Equal("msg-removeitemsupgrade", World.Message);
		// The refund is 2 Xhp01 at 500, 1 Xhp04 at 1800 and 3 Xhp06 at 500, giving 1000 + 1800 +
		// 1500 = 4300, while the 5 Xhp02 are kept. The cash is paid when the message appears, and
		// answering it adds nothing more.
		Assert.Equal(cash + 2 * 500 + 1800 + 3 * 500, GameController.PlayerCash);
		World.Answer(true);
		Assert.Equal(cash + 2 * 500 + 1800 + 3 * 500, GameController.PlayerCash);
		Assert.Equal(new[] { 0, 5, 0, 0 }, new[] { "Xhp01", "Xhp02", "Xhp04", "Xhp06" }.Select(id => xDataPrefs.Get<int>("Items", id + "ItemsStock", -1)));
		// The saved flag stops a rerun: restocking Xhp01 and entering the gun shop again shows no
		// message.
		Assert.True(xDataPrefs.Get<bool>("Items", "isRemoveItemsUpgradeFixed", false));
		xDataPrefs.Set("Items", "Xhp01ItemsStock", 2);
		UIController.Instance.StateMachine.changeState<MapUIState>();
		UIController.Instance.StateMachine.changeState<ChooseGunUIState>();
		Assert.Null(World.Message);
		NoExceptions();
	}

	[Fact]
	public void AFourEntryTabScrollsAndAShopWithNoTutorialStartsTheGame()
	{
		World.Reset();
		// With four items, the tab's scroll position must not become NaN. With toturial null,
		// StartTheGame must still load.
		var shop = World.Shop(true, s => { s.toturial = null; s.items.RemoveRange(4, 3); });
		World.ShopTab(shop, "Items");
		Assert.Equal(4, Ids(shop).Length);
		Assert.False(float.IsNaN(shop.gunsGrid.transform.parent.localPosition.x));
		shop.StartTheGame();
		Assert.IsType<EmptyUIState>(World.Current<UIState>());
		Assert.Contains(("Loading", false), Host.LoadedScenes);
		NoExceptions();
	}

	[Fact]
	public void CaculateGunPropertiesRaiseDamageAndAmmoAndShortenReloadEachLevel()
	{
		// For every gun type across levels 0 to 5, damage, ammo and upgrade price must rise and
		// reload must shorten. RPG damage at level 0 must equal its base of 100.
		foreach(GunTypes t in System.Enum.GetValues(typeof(GunTypes)))
			for(int l = 0; l < 5; l++)
			{
				Assert.True(CGP.CaculateGunDamage(l + 1, 100, t) > CGP.CaculateGunDamage(l, 100, t));
				Assert.True(CGP.CaculateGunMaxAmmo(l + 1, 1, t) > CGP.CaculateGunMaxAmmo(l, 1, t));
				Assert.True(CGP.CaculateGunReloadDuration(l + 1, 3, t) < CGP.CaculateGunReloadDuration(l, 3, t));
				Assert.True(CGP.CaculateUpgradeProce(l + 1, 500) > CGP.CaculateUpgradeProce(l, 500));
			}
		Assert.True(CGP.CaculateTulletDamage(1, 50) > CGP.CaculateTulletDamage(0, 50));
		Assert.Equal(100, CGP.CaculateGunDamage(0, 100, GunTypes.RPG));
	}

	[Fact]
	public void OlderGunsUIControllerBuysUpgradesEquipsAndOffersTheMenuStore()
	{
		World.Reset();
		var shop = World.OldShop();
		Assert.Equal(new[] { "M40", "AWP", "Barrett" }, Ids(shop));
		World.ShopTab(shop, "Items");
		World.ShopTab(shop, "SniperRifle");
		// Barrett (row 2) is bought and equipped with two yes answers, and its first upgrade costs
		// 1200.
		World.Tap(World.ShopRows(shop)[2].PurchaseWithCoinsButton);
		World.Answer(true);
		World.Answer(true);
		Assert.True(G(shop.guns, "Barrett").IsEquiped);
		Assert.False(G(shop.guns, "M40").IsEquiped);
		Assert.Equal("Barrett", shop.EquipedGunsUISprite[0].spriteName);
		uint cash = GameController.PlayerCash;
		World.Tap(shop.UpgradeButton);
		World.Answer(true);
		Assert.Equal(cash - 1200, GameController.PlayerCash);
		Assert.Equal(1, xDataPrefs.Get<int>("Guns", "BarrettGunLevel", 0));
		GameController.PlusOrMinusPlayerCash(-(int)GameController.PlayerCash);
		World.Tap(shop.UpgradeButton);
		World.Answer(true);
		Assert.Equal("msg-notenoughcoins", World.Message);
		World.Answer(true);
		// Without coins, the older shop answers by activating the IAP object under the root.
		Assert.True(shop.transform.root.Find("IAP").gameObject.activeSelf);
		World.ShopTab(shop, "Tullets");
		// The turret upgrade reads 600. After the turret is set to level 5, switching tabs
		// refreshes the view and the upgrade button hides.
		Assert.Equal("600", shop.UpgradeButton.GetComponentInChildren<UILabel>().text);
		shop.tullets[0].CurrentLevel = 5;
		World.ShopTab(shop, "Items");
		World.ShopTab(shop, "Tullets");
		Assert.False(shop.UpgradeButton.activeSelf);
		// Only exception lines that mention Gun or UIItem count here.
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception") && (l.Contains("Gun") || l.Contains("UIItem")));
	}
}
