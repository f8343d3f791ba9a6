using System.Collections.Generic;
using OnePF;

namespace IAP
{
    /// <summary>
    /// SKU details a distribution channel adds (Resources asset "IAPCacheExtra"); they take the place of IAPCache's.
    /// </summary>
    public class IAPCacheExtra : IAPCache
    {
        public new static List<SkuDetails> GetAllAvailableSkus()
        {
            return Load("IAPCacheExtra");
        }
    }
}
