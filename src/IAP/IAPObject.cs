namespace IAP
{
    /// <summary>
    /// One product of IAPInitialize.iapList; available on this build when it has a store product id.
    /// </summary>
    [System.Serializable]
    public class IAPObject
    {
        public IAPSKU SKU;
        public string RealStoreSku;
        public bool NonConsumable;
        public bool Subscription;
        public bool Invisible;

        public string Sku { get { return SKU.ToString(); } }

        public bool Available { get { return !string.IsNullOrEmpty(RealStoreSku); } }
    }
}
