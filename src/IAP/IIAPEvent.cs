/*
 * Callbacks an IAP listener receives: success or failure for each inventory query, purchase and
 * restore, plus a call for a restored transaction.
 */
using System.Collections.Generic;

namespace IAP
{
    public interface IIAPEvent
    {
        void OnQueryInventorySucceeded(List<IAPInfo> visible);
        void OnQueryInventoryFailed(string error);
        void OnPurchaseSucceeded(IAPInfo info);
        void OnPurchaseFailed(string error);
        void OnTransactionRestored(IAPInfo info);
        void OnRestoreSucceeded();
        void OnRestoreFailed(string error);
    }
}
