/*
 * Links IAPInitialize to a store screen. The list joins IAPInitialize.IEvents in Awake and leaves
 * it in OnDestroy, so it hears results even while disabled, and it turns each IIAPEvent call into
 * one of four abstract hooks for subclasses. Purchases and restored transactions reach a hook only
 * when a child row has that SKU; failures pass a null row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// A store list: hears IAPInitialize's events, fills its child rows with the visible SKUs' info
    /// (rows without one are hidden) and passes each answer on with its row.
    /// </summary>
    public abstract class IAPItemsBase : MonoBehaviour, IIAPEvent
    {
        protected virtual void Awake()
        {
            IAPInitialize.IEvents.Add(this);
        }

        void OnDestroy()
        {
            // Subclass overrides of OnDestory must call the base, or the list stays registered
            // after it is destroyed.
            OnDestory();
        }

        protected virtual void OnDestory()
        {
            IAPInitialize.IEvents.Remove(this);
        }

        // An inventory that arrived before this list was shown is applied now.
        protected virtual void OnEnable()
        {
            if (IAPInitialize.IsReady)
                OnQueryInventorySucceeded(IAPInitialize.visible);
        }

        protected abstract void QueryInventoryFinished(bool success, string error);
        protected abstract void PurchaseFinished(bool success, string error, IAPItemBase item);
        protected abstract void RestoreFinished(bool success, string error);
        protected abstract void TransactionRestored(IAPItemBase item);

        private IAPItemBase FindItem(IAPInfo info)
        {
            // Inactive rows count too, and the first row with a matching SKU wins.
            return System.Array.Find(GetComponentsInChildren<IAPItemBase>(true), item => item.SKU == info.SKU);
        }

        public void OnQueryInventorySucceeded(List<IAPInfo> visible)
        {
            // Rows are only hidden here and never shown again, so a SKU that comes back later
            // keeps its row hidden.
            foreach (var item in GetComponentsInChildren<IAPItemBase>(true))
            {
                var info = visible.Find(i => i.SKU == item.SKU);
                if (info != null)
                    item.Info = info;
                else
                    item.gameObject.SetActive(false);
            }
            // Reported after the rows are filled, so the hook sees the updated rows.
            QueryInventoryFinished(true, null);
        }

        public void OnQueryInventoryFailed(string error)
        {
            QueryInventoryFinished(false, error);
        }

        public void OnPurchaseSucceeded(IAPInfo info)
        {
            var item = FindItem(info);
            if (item != null)
                PurchaseFinished(true, null, item);
        }

        public void OnPurchaseFailed(string error)
        {
            PurchaseFinished(false, error, null);
        }

        public void OnTransactionRestored(IAPInfo info)
        {
            var item = FindItem(info);
            if (item != null)
                TransactionRestored(item);
        }

        public void OnRestoreSucceeded()
        {
            RestoreFinished(true, null);
        }

        public void OnRestoreFailed(string error)
        {
            RestoreFinished(false, error);
        }
    }
}
