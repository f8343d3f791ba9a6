/*
 * Runs in-app billing through OpenIAB from one persistent MonoBehaviour. Awake keeps the first
 * instance, subscribes to OpenIABEventManager and calls Initialize, which maps the available SKUs
 * and starts the store. When billing is supported, the inventory is queried. Each returned SKU is
 * wrapped in an IAPInfo and sorted into the invisible or visible list, and purchased consumables
 * are consumed one at a time before IsReady turns true. Invisible purchases report through one
 * stored callback, visible ones through the static IEvents listeners. The isPurchasing,
 * isRestoring and isQuering flags allow only one operation of each kind at a time.
 */
using IAP;
using LitJson;
using OnePF;
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
/// <summary>
/// Only one instance survives, and the static Purchase and Restore methods forward to it, so Awake
/// must have run before they are called.
/// </summary>
public class IAPInitialize : MonoBehaviour
    {
        /// <summary>
        /// When true, SKU details come from IAPCacheExtra, or from IAPCache if that has none,
        /// instead of from the queried inventory.
        /// </summary>
        public bool useCache = false;
        /// <summary>
        /// When empty, store verification is skipped; otherwise it is registered as the Google
        /// store key and verification becomes VERIFY_ONLY_KNOWN.
        /// </summary>
        public string googleRSAKey;

        /// <summary>
        /// Configured products; only entries whose Available is true are mapped, queried and
        /// matched against store results.
        /// </summary>
        public List<IAPObject> iapList;

        /// <summary>
        /// Raised for invisible items during a restore; visible items are reported to IEvents
        /// instead.
        /// </summary>
        public static event System.Action<IAPSKU> OnTransactionRestored;

        private static bool isReady;
        /// <summary>
        /// Set by the first Awake; the static Purchase and Restore calls dereference it directly.
        /// </summary>
        private static IAPInitialize instance;


        /// <summary>
        /// Cleared only when a query ends in readiness or failure, so it stays set while unconsumed
        /// purchases are being drained and the re-query follows.
        /// </summary>
        private bool isQuering;

        //unconsumed
        private bool hasUnconsumed;
        /// <summary>
        /// Purchased consumables found by a query, consumed one per consume-result event through
        /// checkUnconsumed.
        /// </summary>
        private Queue<OnePF.Purchase> unconsumed;

        //purchase finish callback
        private System.Action<bool, string> purchaseCallback;

        //IsPurchasing
        private bool isPurchasing;
        //IsRestoring
        private bool isRestoring;


        /// <summary>
        /// Every result handler walks this list in order; listeners receive only visible-item
        /// results plus query and restore outcomes.
        /// </summary>
        public static List<IIAPEvent> IEvents = new List<IIAPEvent>();

        public static event System.Action OnReady;

        public string StoreName { get { return OpenIAB_Android.STORE_GOOGLE; } }

        public static bool IsReady
        {
            get
            {
                return isReady;
            }
            private set
            {
                isReady = value;
                // OnReady fires only when the value is set to true, and again after every later
                // successful query, because the setter does not compare with the old value.
                if (OnReady != null)
                    if (value)
                        OnReady();
            }
        }
        /// <summary>
        /// If failed, the IAPInitialize component may not exist, or the IAPSKU not available on this platform.
        /// The result will be handle in event listener:
        /// public class IAPEventListener : MonoBehaviour, IIAPEvent
        /// {
        /// 	public void OnPurchaseSucceeded(IAPInfo info)
        /// 	{
        ///	}
        /// 
        ///	public void OnPurchaseFailed(string error)
        ///	{
        ///	}
        /// }
        ///
        /// </summary>
        /// <param name="SKU"></param>
        /// <param name="callback">If success, the callback parameter is IAPSKU(string).</param>
        /// <returns></returns>
        public static bool Purchase(IAPSKU SKU, System.Action<bool, string> callback)
        {
            // Searches the invisible list; a null callback is refused before any lookup.
            return instance.purchase(SKU, callback);
        }

        /// <summary>
        /// The platform store name. Ex: android:IAPStore.Google and ios: IAPStore.Apple 
        /// See: IAPStore
        /// </summary>
        public static IAPStore Store { get { return IAPStore.Google; } }

        /// <summary>
        /// IAPItems should get from invisible list! (By SKU contains in this list.)
        /// </summary>
        public static List<IAPInfo> invisible { get; private set; }
        /// <summary>
        /// IAPItems should get from Visible list! (By SKU contains in this list.)
        /// </summary>
        public static List<IAPInfo> visible { get; private set; }

        /// <summary>
        /// Just the Visible IAPItems Purchase 
        /// </summary>
        /// <param name="SKU"></param>
        /// <returns></returns>
        public static bool Purchase(IAPSKU SKU)
        {
            // Searches only the visible list and sets no callback, so results go to IEvents.
            return instance.purchase(SKU);
        }

        /// <summary>
        /// The Restore will auto restore the Invisible and Visible items!
        /// </summary>
        /// <returns></returns>
        public static bool Restore()
        {
            return instance.doRestore();
        }
        /// <summary>
        /// Sends the SKUs of every available configured product to the store; the answer arrives
        /// later in queryInventorySucceededEvent or queryInventoryFailedEvent. The flag only labels
        /// log lines, and a call made while a query is pending is dropped with a warning.
        /// </summary>
        private void queryInventory(string flag)
        {

            Debug.Log(string.Format("[{0}] Query Inventory.", flag));

            if (!isQuering)
            {
                isQuering = true;
                List<string> skus = new List<string>();
                iapList.ForEach(obj =>
                {
                    if (obj.Available)
                        skus.Add(obj.Sku);
                });
                OpenIAB.queryInventory(skus.ToArray());
            }
            else
            {
                Debug.LogWarning(string.Format("[{0}] The query is already in progress.", flag));
            }
        }
        //Consume unconsumed
        private void checkUnconsumed()
        {
            // Each call consumes at most one purchase; the consume result handlers call back here,
            // so the queue drains one item per round trip, and once it is empty the inventory is
            // queried again.
            if (hasUnconsumed)
            {
                if (unconsumed.Count > 0)
                {
                    OpenIAB.consumeProduct(unconsumed.Dequeue());
                }
                else
                {
                    hasUnconsumed = false;
                    this.queryInventory("requery");
                }
            }
        }
        /// <summary>
        /// The callback is stored before the lookup so that the consume and failure handlers can
        /// find it; on a miss it is cleared again and false is returned.
        /// </summary>
        private bool purchase(IAPSKU SKU, System.Action<bool, string> callback)
        {
            if (callback == null)
            {
                Debug.LogError("Can't purchase invisible SKU without callback!");
                return false;
            }
            purchaseCallback = callback;

            int index = invisible.FindIndex(info => info.SKU == SKU);
            if (index != -1)
            {
                return doPurchase(invisible[index]);
            }
            Debug.LogError(string.Format("Unavailable invisible IAPSKU:{0} for purchase!", SKU));
            purchaseCallback = null;
            return false;

        }
        private bool purchase(IAPSKU SKU)
        {
            int index = visible.FindIndex(info => info.SKU == SKU);
            if (index != -1)
            {
                return doPurchase(visible[index]);
            }
            Debug.LogError(string.Format("Unavailable visible IAPSKU:{0} for purchase!", SKU));
            return false;
        }
        /// <summary>
        /// Returns true once the purchase has started, not when it succeeds, and false if billing
        /// is not ready or another purchase is pending. isPurchasing stays set until a
        /// purchase-failed or consume result clears it.
        /// </summary>
        private bool doPurchase(IAPInfo info)
        {
            Debug.Log(string.Format("Purchase IAPSKU:{0}", info.SKU));

            if (!IsReady)
            {
                Debug.LogError("Billing is not ready.");
                return false;
            }
            if (isPurchasing)
            {
                Debug.LogError("Last purchase is not finished yet!");
                return false;
            }
            isPurchasing = true;

            // Subscriptions and products use different store calls; the second argument is always
            // passed empty.
            System.Action OpenIAB_iABPurchase = new System.Action(() =>
            {
                if (info.Subscription)
                {
                    OpenIAB.purchaseSubscription(info.Sku, string.Empty);
                }
                else
                {
                    OpenIAB.purchaseProduct(info.Sku, string.Empty);
                }
            });

            // An item already marked owned or purchased is not sent to the store again. After one
            // second its consume success is raised locally, which completes it like a real
            // purchase.
            if (info.IsOwned || info.IsPurchased)//还没有消耗时,直接走消耗流程
            {
                Debug.Log(string.Format("Already owned IAPSKU:{0}", info.SKU));
                StartCoroutine(localPurchaseCoroutine((info.Sku)));
            }
            else
            {
                OpenIAB_iABPurchase.Invoke();
            }
            return true;
        }

        private System.Collections.IEnumerator localPurchaseCoroutine(string sku)
        {
            yield return new WaitForSeconds(1f);
            consumePurchaseSucceededEvent(OnePF.Purchase.CreateFromSku(sku));
        }

        /// <summary>
        /// Restore never calls the store; it replays the items already known locally as owned or
        /// purchased. Returns false if billing is not ready or a restore is already running.
        /// </summary>
        private bool doRestore()
        {
            Debug.Log("Restore...");
            if (!IsReady)
            {
                Debug.LogError("Billing is not ready.");
                return false;
            }
            if (isRestoring)
            {
                Debug.LogError("Last restore is not finished yet!");
                return false;
            }
            isRestoring = true;

            System.Action OpenIAB_iABRestore = new System.Action(() =>
            {
                System.Action<IAPInfo> localAction = new System.Action<IAPInfo>(info =>
                {
                    // Each such item gets its own delayed restored event, keyed by its real store
                    // SKU rather than the local SKU.
                    if (info.IsOwned || info.IsPurchased)
                    {
                        Debug.Log(string.Format("Already owned IAPSKU:{0}", info.SKU));
                        StartCoroutine(localTransactionRestoreCoroutine(info.RealStoreSku));
                    }
                });
                invisible.ForEach(localAction);
                visible.ForEach(localAction);

                // Started in the same frame as the per-item coroutines with the same one-second
                // wait; the extra end-of-frame wait in localRestoreCoroutine makes the success
                // event come after them.
                StartCoroutine(localRestoreCoroutine());
            });

            OpenIAB_iABRestore.Invoke();
            return true;
        }

        private System.Collections.IEnumerator localTransactionRestoreCoroutine(string storeSku)
        {
            yield return new WaitForSeconds(1f);
            transactionRestoredEvent(storeSku);
        }

        private System.Collections.IEnumerator localRestoreCoroutine()
        {
            yield return new WaitForSeconds(1f);
            yield return new WaitForEndOfFrame();
            restoreSucceededEvent();
        }

        /// <summary>
        /// Must run after the event subscriptions in Awake, because an empty iapList reports
        /// failure at once and OpenIAB.init answers through those events.
        /// </summary>
        private void Initialize()
        {
            Debug.Log(string.Format("[{0}] OpenIAB Initialize", StoreName));

            if (iapList.Count == 0)
            {
                queryInventoryFailedEvent("Undefined IAP!");
                return;
            }

            Debug.Log(string.Format("EventManager: {0}", OpenIAB.EventManager.name));


            // Both lists start empty and are filled only by queryInventorySucceededEvent.
            invisible = new List<IAPInfo>();
            visible = new List<IAPInfo>();

            unconsumed = new Queue<OnePF.Purchase>();

            iapList.ForEach(obj =>
            {
                // Invalid entries are skipped here but remain in iapList; queryInventory and the
                // result matching filter only on Available.
                if (obj.SKU == IAPSKU.Invalid)
                {
                    Debug.LogError(string.Format("[Ignore] IAPSKU:{0}", obj.SKU));
                }
                else
                {
                    if (obj.Available)
                    {
                        Debug.Log(string.Format("IAPSKU:{0}|{1}", obj.SKU, obj.NonConsumable ? "non-consumable" : "consumable"));
                        // Maps the local SKU to the real product id for StoreName, so the store
                        // can be queried by local SKU.
                        OpenIAB.mapSku(obj.Sku, StoreName, obj.RealStoreSku);//with Product Id
                    }
                    else
                    {
                        Debug.Log(string.Format("IAPSKU:{0} not available on this platform [{1}].", obj.SKU, StoreName));
                    }
                }
            });

            Options options = new Options();
            options.prefferedStoreNames = new string[] { StoreName };

            options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
            options.storeKeys = new Dictionary<string, string>();
            // A key switches verification from skipping to VERIFY_ONLY_KNOWN for the Google store.
            if (!string.IsNullOrEmpty(googleRSAKey))
            {
                options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
                options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleRSAKey);
            }

            OpenIAB.init(options);
        }

        #region Unity
        // Use this for initialization
        void Awake()
        {
            // The first instance survives scene loads and owns the OpenIABEventManager child; a
            // later copy removes itself before subscribing, so the handlers are registered only
            // once.
            if (instance == null)
            {
                DontDestroyOnLoad(this);
                instance = this;

                GameObject eman = new GameObject("OpenIABEventManager");
                eman.AddComponent<OpenIABEventManager>();
                eman.transform.parent = this.transform;
            }
            else
            {
                Destroy(this);
                return;//如果已存在,则直接退出，不需要关联订阅事件了
            }

            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
            OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
            OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
            OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;

            // Start Initialize
            this.Initialize();


        }
        void OnDestroy()
        {
            // Handlers are removed before the billing service is unbound.
            OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
            OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
            OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
            OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;

            // Dispose billing
            OpenIAB.unbindService();
        }
        #endregion


        #region OpenIABEventManager Events

        private void billingSupportedEvent()
        {
            Debug.Log("billingSupportedEvent");
            // Billing support is what triggers the first inventory query.
            this.queryInventory("Initialize");
        }

        private void billingNotSupportedEvent(string error)
        {
            Debug.Log("billingNotSupportedEvent: " + error);
        }

        /// <summary>
        /// A SKU is kept only if it matches an available iapList entry. IsPurchased always comes
        /// from the live inventory, even when the details come from the cache.
        /// </summary>
        private void queryInventorySucceededEvent(Inventory inventory)
        {


            Debug.Log("queryInventorySucceededEvent: " + inventory);
            System.Func<List<SkuDetails>> localFunc = () =>
            {
                List<SkuDetails> AvailableSkus = IAPCacheExtra.GetAllAvailableSkus();
                if (AvailableSkus.Count == 0)
                {
                    AvailableSkus = IAPCache.GetAllAvailableSkus();//没有渠道号附加的SKU信息,则在客户端信息在查询信息
                }
                return AvailableSkus;
            };
            var AvailableSkus2 = useCache ?
                localFunc() : inventory.GetAllAvailableSkus().ConvertAll<SkuDetails>(skuDetails => skuDetails);
            if (AvailableSkus2.Count == 0)
            { Debug.LogError("NO Available Skus!"); }
            AvailableSkus2.ForEach(skuDetails =>
            {
                int index = iapList.FindIndex(obj => obj.Sku == skuDetails.Sku && obj.Available);
                if (index != -1)
                {
                    var iapsku = iapList[index];
                    IAPInfo info = new IAPInfo(iapsku) { RealStoreSku = iapsku.RealStoreSku, IsPurchased = inventory.HasPurchase(iapsku.Sku) };
                    info.Details = (IAPInfo.IapDetails)skuDetails;

                    //分别拆分成可见和不可见item
                    if (info.Invisible)
                        invisible.Add(info);
                    else
                        visible.Add(info);

                    // Purchased non-consumables stay owned; purchased consumables are queued for
                    // consumption before readiness is reported.
                    if (info.IsPurchased)
                    {
                        if (info.NonConsumable)
                        {
                            Debug.Log(string.Format("IAPSKU:{0} is non-consumable and purchased!", info.SKU));
                        }
                        else
                        {
                            Debug.Log(string.Format("IAPSKU:{0} is consumable and purchased!", info.SKU));
                            //消耗型
                            unconsumed.Enqueue(inventory.GetPurchase(info.Sku));
                        }

                    }
                }
            });

            // Readiness waits while consumption is pending; the re-query after the queue empties
            // sets IsReady. Example: two purchased consumables mean two consume round trips, then
            // one more query.
            if (unconsumed.Count > 0)
            {
                hasUnconsumed = true;
                checkUnconsumed();
            }
            else
            {
                IsReady = true;
                IEvents.ForEach(ievent => ievent.OnQueryInventorySucceeded(visible));
                isQuering = false;
            }
        }

        private void queryInventoryFailedEvent(string error)
        {
            Debug.Log("queryInventoryFailedEvent: " + error);
            // Failure clears readiness, so purchases and restores are refused until a later query
            // succeeds.
            IsReady = false;
            IEvents.ForEach(ievent => ievent.OnQueryInventoryFailed(error));
            isQuering = false;
        }

        private void purchaseSucceededEvent(OnePF.Purchase purchase)
        {
            Debug.Log("purchaseSucceededEvent: " + purchase);

            // Non-consumables skip the store consume and are completed at once; the others are
            // consumed and finish in the consume result handlers.
            var result = iapList.Find(obj => obj.Sku == purchase.Sku && obj.Available).NonConsumable;
            if (result) { Debug.Log(string.Format("Consume IAPSKU:{0}", purchase.Sku)); consumePurchaseSucceededEvent(purchase); }
            else { OpenIAB.consumeProduct(purchase); }

        }

        private void purchaseFailedEvent(int errorCode, string errorMessage)
        {
            Debug.Log(string.Format("purchaseFailedEvent: {0} | {1}", errorCode, errorMessage));

            // A pending callback means an invisible purchase: it gets the error and is cleared.
            // Otherwise the visible listeners are told.
            if (purchaseCallback != null)
            {
                purchaseCallback(false, errorMessage);
                purchaseCallback = null;
            }
            else
            {
                IEvents.ForEach(ievent => ievent.OnPurchaseFailed(errorMessage));
            }

            isPurchasing = false;
        }

        /// <summary>
        /// Also reached locally for owned items and non-consumables, and while the unconsumed queue
        /// drains, when no purchase is pending.
        /// </summary>
        private void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
        {
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);
            // The predicate both finds the item and sets IsOwned as a side effect, so only the
            // first match in the searched list is marked.
            System.Predicate<IAPInfo> localAction = info =>
            {
                if (info.Sku == purchase.Sku)
                {
                    info.IsOwned = true;//赋值表示消耗成功
                    return true;
                }
                return false;
            };

            // With a callback set, only the invisible list is searched; without one, only the
            // visible list is. An item not found gets no report, but isPurchasing is still
            // cleared.
            if (purchaseCallback != null)
            {
                int index = invisible.FindIndex(localAction);
                if (index != -1)
                {
                    purchaseCallback(true, invisible[index].Sku);
                    purchaseCallback = null;
                }
            }
            else
            {
                int index = visible.FindIndex(localAction);
                if (index != -1)
                {
                    IEvents.ForEach(ievent => ievent.OnPurchaseSucceeded(visible[index]));
                }
            }
            isPurchasing = false;
            // Continues draining the unconsumed queue; this does nothing when no drain is pending.
            checkUnconsumed();
        }

        private void consumePurchaseFailedEvent(string error)
        {
            Debug.Log("consumePurchaseFailedEvent: " + error);

            if (purchaseCallback != null)
            {
                purchaseCallback(false, error);
                purchaseCallback = null;
            }
            else
            {
                IEvents.ForEach(ievent => ievent.OnPurchaseFailed(error));
            }


            isPurchasing = false;
            checkUnconsumed();
        }

        /// <summary>
        /// Matches on RealStoreSku and checks both lists, marking every match as owned and
        /// reporting it through the channel for its list.
        /// </summary>
        private void transactionRestoredEvent(string storeSku)
        {
            Debug.Log("transactionRestoredEvent: " + storeSku);
            System.Predicate<IAPInfo> localAction = info =>
            {
                if (info.RealStoreSku == storeSku)
                {
                    info.IsOwned = true;
                    return true;
                }
                return false;
            };
            int index = invisible.FindIndex(localAction);
            if (index != -1)
            {
                if (OnTransactionRestored != null)
                {
                    OnTransactionRestored(invisible[index].SKU);
                }
            }
            int index2 = visible.FindIndex(localAction);
            if (index2 != -1)
            {
                IEvents.ForEach(ievent => ievent.OnTransactionRestored(visible[index2]));
            }
        }

        private void restoreFailedEvent(string error)
        {
            Debug.Log("restoreFailedEvent: " + error);
            IEvents.ForEach(ievent => ievent.OnRestoreFailed(error));
            // Clearing the flag allows the next Restore call.
            isRestoring = false;
        }

        private void restoreSucceededEvent()
        {
            Debug.Log("restoreSucceededEvent");
            IEvents.ForEach(ievent => ievent.OnRestoreSucceeded());
            isRestoring = false;
        }

        #endregion
    }
}
