using UnityEngine;

namespace IAP
{
    /// <summary>
    /// One store row for a visible SKU; its IAPItemsBase gives it the SKU's info.
    /// </summary>
    public class IAPItemBase : MonoBehaviour
    {
        public IAPSKU SKU;

        public virtual IAPInfo Info { get; set; }

        protected bool Purchase()
        {
            return IAPInitialize.IsReady && IAPInitialize.Purchase(SKU);
        }
    }
}
