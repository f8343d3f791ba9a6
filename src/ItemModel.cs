/*
 * Consumable item with a persisted stock count. Every ItemsStock assignment writes to the "Items"
 * section under its ID and saves, and Init reloads the stored count, using the serialized value as
 * the default.
 */
using UnityEngine;

[System.Serializable]
public class ItemModel : BaseItemModel {
	public int itemsStock;
	public string description = string.Empty;

	public string Description {
		get {
			return description;
		}
		set {
			description = value;
		}
	}

	public int ItemsStock {
		get {
			return itemsStock;
		}
		set {
			itemsStock = value;
			xDataPrefs.Set("Items", ID + "ItemsStock", itemsStock);
			xDataPrefs.SaveAll();
		}
	}

	public override void Init() {
		ItemsStock = xDataPrefs.Get<int>("Items", ID + "ItemsStock", itemsStock);
	}

    /// <summary>
    /// Takes one item from stock and reports the use. With zero stock it changes nothing and
    /// returns false.
    /// </summary>
    public bool Use() {
        if(ItemsStock > 0) {
            ItemsStock--;
            AchievementManager.Report(AchievementType.ItemUsedCountInAllGame, 1, string.Empty);
            return true;
        }
        return false;
    }
}
