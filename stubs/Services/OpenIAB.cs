// Stand-in for the OpenIAB Unity plugin (OnePF): a store that answers unpaid; only a test's own call lets purchases go through.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public enum OptionsVerifyMode { VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public class Options
	{
		public string[] prefferedStoreNames = new string[0];
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class SkuDetails
	{
		public string Sku { get; private set; }
		public string Title { get; private set; }
		public string Description { get; private set; }
		public string Price { get; private set; }

		public SkuDetails(string sku, string title, string description, string price)
		{
			Sku = sku; Title = title; Description = description; Price = price;
		}

		public override string ToString() { return string.Format("[SkuDetails: {0} | {1} | {2}]", Sku, Title, Price); }
	}

	public class Purchase
	{
		public string Sku { get; private set; }

		/// <summary>
		/// Only Sku is filled. The OpenIAB Purchase also carries an order id, token, signature and
		/// developer payload.
		/// </summary>
		public static Purchase CreateFromSku(string sku) { return new Purchase { Sku = sku }; }

		public override string ToString() { return "[Purchase: " + Sku + "]"; }
	}

	public class Inventory
	{
		internal readonly Dictionary<string, SkuDetails> skus = new Dictionary<string, SkuDetails>();
		internal readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(skus.Values); }

		public bool HasPurchase(string sku) { return purchases.ContainsKey(sku); }

		public Purchase GetPurchase(string sku)
		{
			Purchase p;
			return purchases.TryGetValue(sku, out p) ? p : null;
		}

		public override string ToString() { return string.Format("[Inventory: {0} SKUs, {1} purchases]", skus.Count, purchases.Count); }
	}

	public class OpenIABEventManager : MonoBehaviour
	{
		/// <summary>
		/// billingNotSupportedEvent, transactionRestoredEvent, restoreFailedEvent and
		/// restoreSucceededEvent are never raised by this stub.
		/// </summary>
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action<string> restoreFailedEvent;
		public static event Action restoreSucceededEvent;

		internal static void BillingSupported() { ServiceDriver.Later(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }
		internal static void QueryInventorySucceeded(Inventory i) { ServiceDriver.Later(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }); }
		internal static void QueryInventoryFailed(string e) { ServiceDriver.Later(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }); }
		internal static void PurchaseSucceeded(Purchase p) { ServiceDriver.Later(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }); }
		internal static void PurchaseFailed(int code, string e) { ServiceDriver.Later(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(code, e); }); }
		internal static void ConsumeSucceeded(Purchase p) { ServiceDriver.Later(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }
		internal static void ConsumeFailed(string e) { ServiceDriver.Later(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }); }
	}

	public static class OpenIAB
	{
		// Test switch: purchases go through (are owned until consumed) instead of failing unpaid.
		public static bool GrantPurchasesForTest;

		static readonly Dictionary<string, Dictionary<string, string>> storeSkus = new Dictionary<string, Dictionary<string, string>>();
		static readonly List<string> owned = new List<string>();
		static string store = OpenIAB_Android.STORE_GOOGLE;

		public static GameObject EventManager
		{
			get
			{
				var manager = UnityEngine.Object.FindObjectOfType<OpenIABEventManager>();
				if (!manager)
				{
					var go = new GameObject("OpenIABEventManager");
					UnityEngine.Object.DontDestroyOnLoad(go);
					manager = go.AddComponent<OpenIABEventManager>();
				}
				return manager.gameObject;
			}
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Debug.Log(string.Format("OpenIAB.mapSku {0} {1} {2}", sku, storeName, storeSku));
			if (!storeSkus.ContainsKey(storeName)) storeSkus[storeName] = new Dictionary<string, string>();
			storeSkus[storeName][sku] = storeSku;
		}

		static string StoreSku(string sku)
		{
			Dictionary<string, string> map;
			string storeSku;
			return storeSkus.TryGetValue(store, out map) && map.TryGetValue(sku, out storeSku) ? storeSku : null;
		}

		// The account starts with no purchases.
		public static void init(Options options)
		{
			// Only the first preferred store name is used, and verifyMode and storeKeys are
			// ignored. Billing is always reported as supported, whereas OpenIAB can report it as
			// not supported.
			store = options.prefferedStoreNames.Length > 0 ? options.prefferedStoreNames[0] : OpenIAB_Android.STORE_GOOGLE;
			Debug.Log("OpenIAB.init " + store);
			owned.Clear();
			OpenIABEventManager.BillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			Debug.Log("OpenIAB.queryInventory " + string.Join(",", skus));
			var inventory = new Inventory();
			foreach (var sku in skus)
			{
				var storeSku = StoreSku(sku);
				if (storeSku == null) continue;
				// Title, description and price are built from the mapped store SKU text. They are
				// not fetched from a store.
				inventory.skus[sku] = new SkuDetails(sku, storeSku, "Description of " + storeSku, "Price of " + storeSku);
				if (owned.Contains(sku)) inventory.purchases[sku] = Purchase.CreateFromSku(sku);
			}
			if (inventory.skus.Count == 0) OpenIABEventManager.QueryInventoryFailed("No SKU is mapped for " + store);
			else OpenIABEventManager.QueryInventorySucceeded(inventory);
		}

		/// <summary>
		/// The developer payload is ignored here and in purchaseSubscription.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload = "") { Buy("purchaseProduct", sku); }

		public static void purchaseSubscription(string sku, string developerPayload = "") { Buy("purchaseSubscription", sku); }

		static void Buy(string call, string sku)
		{
			string error = !GrantPurchasesForTest ? "Payment refused: unpaid" : StoreSku(sku) == null ? "Unknown SKU " + sku : owned.Contains(sku) ? "Item already owned" : null;
			Debug.Log(string.Format("OpenIAB.{0} {1}: {2}", call, sku, error ?? "purchased"));
			if (error != null) OpenIABEventManager.PurchaseFailed(6, error);
			else
			{
				owned.Add(sku);
				OpenIABEventManager.PurchaseSucceeded(Purchase.CreateFromSku(sku));
			}
		}

		public static void consumeProduct(Purchase purchase)
		{
			bool consumed = owned.Remove(purchase.Sku);
			Debug.Log(string.Format("OpenIAB.consumeProduct {0}: {1}", purchase.Sku, consumed ? "consumed" : "not owned"));
			if (consumed) OpenIABEventManager.ConsumeSucceeded(purchase);
			else OpenIABEventManager.ConsumeFailed("Item not owned: " + purchase.Sku);
		}

		public static void unbindService() { Debug.Log("OpenIAB.unbindService"); }
	}
}
