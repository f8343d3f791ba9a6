using System.Collections.Generic;
using OnePF;
using UnityEngine;

namespace IAP
{
    /// <summary>
    /// SKU details kept with the game (a Resources asset named "IAPCache"), used instead of the
    /// store's when IAPInitialize.useCache is on.
    /// </summary>
    public class IAPCache : ScriptableObject
    {
        [System.Serializable]
        public class Item
        {
            public string sku;
            public string title;
            public string description;
            public string price;
        }

        public List<Item> items = new List<Item>();

        public static List<SkuDetails> GetAllAvailableSkus()
        {
            return Load("IAPCache");
        }

        protected static List<SkuDetails> Load(string path)
        {
            var cache = Resources.Load(path) as IAPCache;
            if (cache == null)
                return new List<SkuDetails>();
            return cache.items.ConvertAll(i => new SkuDetails(i.sku, i.title, i.description, i.price));
        }
    }
}
