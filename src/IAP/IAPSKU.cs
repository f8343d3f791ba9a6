namespace IAP
{
    // The game's products; Invalid marks an unset entry. Sku strings are these names.
    public enum IAPSKU { Invalid, DiamondPack1, DiamondPack2, DiamondPack3, RemoveAds, DoubleCoins, P90, NewPack, EpicPack }
}
