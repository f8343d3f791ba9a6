using OnePF;

namespace IAP
{
    /// <summary>
    /// A product as the store answered it: its IAPObject, store details and purchase state.
    /// </summary>
    public class IAPInfo
    {
        private readonly IAPObject obj;

        public IAPInfo(IAPObject obj)
        {
            this.obj = obj;
        }

        public IAPSKU SKU { get { return obj.SKU; } }
        public string Sku { get { return obj.Sku; } }
        public bool NonConsumable { get { return obj.NonConsumable; } }
        public bool Subscription { get { return obj.Subscription; } }
        public bool Invisible { get { return obj.Invisible; } }

        public string RealStoreSku { get; set; }
        public bool IsPurchased { get; set; }
        private bool owned;
        // A consumable is owned only until it is consumed; a non-consumable stays owned.
        public bool IsOwned { get { return owned && NonConsumable; } set { owned = value; } }
        public IapDetails Details { get; set; }

        public class IapDetails
        {
            public string Title { get; private set; }
            public string Description { get; private set; }
            public string Price { get; private set; }

            public static explicit operator IapDetails(SkuDetails details)
            {
                return new IapDetails { Title = details.Title, Description = details.Description, Price = details.Price };
            }
        }
    }
}
