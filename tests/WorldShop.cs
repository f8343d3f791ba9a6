/*
 * Builds a throwaway gun-shop scene for tests: gun, item and turret models, placeholder prefabs
 * registered under their resource paths, and the shop's widgets, which are wired into the shop
 * component by field and method name. Shop() and OldShop() each build a root hierarchy, hand it to
 * ShopWidgets, then activate everything and run the scene so the shop can initialise. ShopRows and
 * ShopTab then read and drive the built shop. Both entry points reset GameController.GamingItems
 * and rebuild the achievements first, so each call starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The gun shop as the UI scene holds it: the gun, item and turret models, their blank placeholder models, rows and widgets.
public static partial class World
{
	// Cheapest of each type is owned and equipped.
	public static List<GunModel> Guns() => new List<GunModel> {
		Gun("M40", GunTypes.SniperRifle, 5, 100, 3f, 0, 1500), Gun("AWP", GunTypes.SniperRifle, 10, 150, 2.5f, 12000, 800),
		Gun("Barrett", GunTypes.SniperRifle, 8, 200, 3.5f, 30000, 1200), Gun("UZI", GunTypes.SecondaryGun, 30, 20, 1.5f, 0, 300),
		Gun("P90", GunTypes.SecondaryGun, 50, 30, 2f, 8000, 400), Gun("RPG7", GunTypes.RPG, 1, 250, 4f, 0, 1000),
		Gun("M202", GunTypes.RPG, 4, 280, 4.5f, 20000, 1500) };

	/// <summary>
	/// The id also serves as the name and as the base of two derived strings ("AWP-1", "AWP-2");
	/// RPGs pass 5 where other types pass 0, and a zero price marks the gun purchased and equipped,
	/// so "AWP" at 12000 starts locked.
	/// </summary>
	static GunModel Gun(string id, GunTypes type, int ammo, float damage, float reload, int price, float upgrade) =>
		new GunModel(id, id, ammo, 5, damage, 60, 300, reload, type == GunTypes.RPG ? 5 : 0, price, upgrade, type, id + "-1", id + "-2", 0) { isPurchased = price == 0, isEquiped = price == 0 };

	/// <summary>
	/// One item per price, with the 1-based index giving IDs "Xhp01" to "Xhp07"; for example index
	/// 3 gives "Xhp04" at 1800.
	/// </summary>
	public static List<ItemModel> Items() => new[] { 500, 600, 700, 1800, 500, 500, 1000 }
		.Select((p, i) => new ItemModel { ID = "Xhp0" + (i + 1), Name = "Xhp0" + (i + 1), Price = p, Description = "desc-Xhp0" + (i + 1) }).ToList();

	public static TulletModel Turret() => new TulletModel { ID = "Turret", Name = "Turret", MaxLevel = 5, Damage = 50, FrequencyPerMin = 300, Range = 50, UpgradeParameter = 600, isPurchased = true, isEquiped = true };

	// Blank placeholder models under "Items/<id>".
	public static void ShopModels(IEnumerable<BaseItemModel> models)
	{
		// Every model gets its own placeholder, so a load of "Items/" plus any shop ID finds an
		// object.
		foreach(var m in models) Host.RegisterResource("Items/" + m.ID, Host.NewPrefab(m.ID));
	}

	public static T ShopRow<T>(GameObject parent, string name, ChooseGunUIState controller) where T : AbstractUIItem
	{
		// A null parent yields a free-standing prefab, which is not under any grid; the row is
		// activated only after its controller and fields are set.
		var go = parent == null ? Host.NewPrefab(name) : Obj(name, parent, false);
		var row = go.AddComponent<T>();
		row.controller = controller;
		Fill(row);
		// Group 1 makes the row toggles exclusive among rows and keeps them apart from the tab
		// toggles in group 2.
		row.CheckedToggle.group = 1;
		go.SetActive(true);
		return row;
	}

	static FPSGunSlider ShopSlider(GameObject parent, string name)
	{
		var go = Obj(name, parent, false);
		go.AddComponent<UISlider>().backgroundWidget = Obj("Background", go).AddComponent<UISprite>();
		var s = go.AddComponent<FPSGunSlider>();
		s.subSlider = Obj("Sub", go).AddComponent<UISlider>();
		s.label = Obj("Label", go).AddComponent<UILabel>();
		return s;
	}

	// The widgets ChooseGunUIState and the older GunsUIController share (same field and handler names), on an inactive go.
	static void ShopWidgets(Component shop, ChooseGunUIState controller)
	{
		var go = shop.gameObject;
		// Fields are found by public name through reflection, which lets both shop classes share
		// this code; a missing name makes GetField return null and SetValue throw.
		void Set(string f, object v) => shop.GetType().GetField(f).SetValue(shop, v);
		// Binds the named instance method on the shop as a callback; delegate creation throws if
		// no matching method exists.
		EventDelegate.Callback On(string m) => (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), shop, m);
		var guns = Guns(); var items = Items(); var tullets = new List<TulletModel> { Turret() };
		Set("guns", guns); Set("items", items); Set("tullets", tullets);
		ShopModels(guns.Concat<BaseItemModel>(items).Concat(tullets));
		var scroll = Obj("Scroll View", go);
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>();
		var grid = Obj("Grid", scroll).AddComponent<UIGrid>();
		Set("gunsGrid", grid);
		// Only the newer shop gets two starting rows, named "000" and "001"; with a null
		// controller the grid starts empty.
		if(controller != null) for(int i = 0; i < 2; i++) ShopRow<GunUIItem>(grid.gameObject, string.Format("{0:000}", i), controller);
		// The template row is registered with no controller, for the shop to instantiate under
		// this resource path.
		Host.RegisterResource("UI/Gun/GunUIItem", ShopRow<GunUIItem>(null, "GunUIItem", null).gameObject);
		foreach(var n in new[] { "SniperRifle", "SecondaryGun", "RPG", "Items", "Tullets" })
		{
			var tg = Obj(n, go).AddComponent<UIToggle>();
			tg.group = 2;
			tg.startsActive = n == "SniperRifle";
			// The three gun-type tabs share one handler, while Items and Tullets each have their
			// own.
			EventDelegate.Add(tg.onChange, On(n == "Items" ? "SwitchToShowItemToggleChange" : n == "Tullets" ? "SwitchToShowTulletToggleChange" : "SwitchGunTypesToggleChange"));
		}
		var up = Obj("UpgradeButton", go);
		up.AddComponent<UIButton>();
		Obj("Label", up).AddComponent<UILabel>();
		Set("UpgradeButton", up);
		var cam = Obj("ViewPortCamera", go);
		cam.AddComponent<Camera>();
		Obj("Anchor", cam);
		Set("ViewPortCamera", cam);
		Set("EquipedGunsUISprite", Enumerable.Range(0, 3).Select(i => Obj("Equiped" + i, go).AddComponent<UISprite>()).ToArray());
		foreach(var n in new[] { "DamageSlider", "AmmoSlider", "ReloadDurationSlider" }) Set(n, ShopSlider(go, n));
		Fill(shop);
	}

	static void ShopAchievements()
	{
		AchievementManager.mIsDirty = true;
		Add<AchievementManager>(null, a => a.Achievements = new List<AchievementModel> {
			new AchievementModel { type = AchievementType.GunsCount, target = 10, description = "ach" },
			new AchievementModel { type = AchievementType.GunXReachesTheTopLevel, target = 5, specifyName = "M40", description = "ach" } });
	}

	// A UI root (login, map, store, empty and shop states) with an AchievementManager beside it; init runs before the shop wakes; the shop is opened when open.
	public static ChooseGunUIState Shop(bool open = true, Action<ChooseGunUIState> init = null)
	{
		// Cleared before building so the shop starts without items carried over from an earlier
		// call.
		GameController.GamingItems = null;
		ShopAchievements();
		Add<ChartboostManager>();
		var root = Obj("UI Root", null, false);
		Fill(root.AddComponent<UIController>());
		foreach(var t in new[] { typeof(LoginUIState), typeof(MapUIState), typeof(EmptyUIState), typeof(IAPUIState) })
			Fill((Component)Obj(t.Name, root, false).AddComponent(t));
		var shop = Obj("ChooseGunUIState", root, false).AddComponent<ChooseGunUIState>();
		shop.toturial = Obj("Toturial", shop.gameObject).AddComponent<ToturialBase>();
		ShopWidgets(shop, shop);
		// Relies on the "SniperRifle" tab that ShopWidgets created, so it must come after that
		// call.
		shop.SniperRiftToggle = shop.transform.Find("SniperRifle").GetComponent<UIToggle>();
		// Runs while the hierarchy is still inactive, so changes land before the components wake.
		init?.Invoke(shop);
		// Children are activated before the root, so they all wake together once the root turns
		// on.
		foreach(Transform t in root.transform) t.gameObject.SetActive(true);
		root.SetActive(true);
		Frames(2);
		if(open)
		{
			// The state change is requested only after two frames, then the scene runs before the
			// shop is returned.
			UIController.Instance.StateMachine.changeState<ChooseGunUIState>();
			Run(1.2f);
		}
		return shop;
	}

	// The older main menu root (MainMenuUIController, its first panel and store tweener) holding a GunsUIController.
	public static GunsUIController OldShop()
	{
		GameController.GamingItems = null;
		GameController.GameStarted = false;
		ShopAchievements();
		var root = Obj("MainMenu", null, false);
		var menu = root.AddComponent<MainMenuUIController>();
		Obj("1CreateUser", root);
		menu.IAPTweener = Obj("IAP", root, false).AddComponent<TweenAlpha>();
		Fill(menu);
		var shop = Obj("Guns", root, false).AddComponent<GunsUIController>();
		// A null controller skips the starting rows, leaving this grid empty.
		ShopWidgets(shop, null);
		shop.gameObject.SetActive(true);
		root.SetActive(true);
		Run(1f);
		return shop;
	}

	// The shop's rows in use, in grid order.
	public static GunUIItem[] ShopRows(Component shop) => shop.GetComponentInChildren<UIGrid>().GetComponentsInChildren<GunUIItem>();

	// Taps a tab toggle (SniperRifle, SecondaryGun, RPG, Items, Tullets) and waits for the switch.
	public static void ShopTab(Component shop, string name)
	{
		// The name must match a tab created in ShopWidgets, or Find returns null.
		Tap(shop.transform.Find(name));
		Run(1.2f);
	}
}
