/*
 * Upgradeable base model for turrets and guns. Purchase, equip and level state persist in
 * xDataPrefs under "Guns", with ID in each key, so Init needs the ID already set. Damage and
 * upgrade price are cached lazily, with 0 meaning "not computed". Changing CurrentLevel saves it
 * and calls the virtual ResetCachedProperties so subclasses clear their caches. Reaching MaxLevel
 * reports an achievement.
 */
using UnityEngine;

[System.Serializable]
public class TulletModel : BaseItemModel {

	public TulletModel() {}
	
	public int maxLevel;
	public int MaxLevel {
		get {
			return maxLevel;
		}
		set {
			maxLevel = value;
		}
	}
	
	public float damage;
	public float Damage {
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}
	
	public float frequencyPerMin;
	/// <summary>
	/// The getter scales the stored base rate by the current level on every read.
	/// </summary>
	public virtual float FrequencyPerMin {
		get {
			return CaculateGunProperties.CaculateTulletFrequencyPerMin(CurrentLevel, frequencyPerMin);
		}
		set {
			frequencyPerMin = value;
		}
	}
	
	public float range;
	public float Range {
		get {
			return range;
		}
		set {
			range = value;
		}
	}
	
	public float upgradeParameter;
	public float UpgradeParameter {
		get {
			return upgradeParameter;
		}
		set {
			upgradeParameter = value;
		}
	}
	
	private int currentLevel;

	public bool isPurchased;
	public bool IsPurchased {
		get {
			return isPurchased;
		}
		// Only a change from false to true is applied and persisted. Once purchased, setting false
		// is ignored.
		set {
			if(!isPurchased && isPurchased != value) {
				isPurchased = value;
				xDataPrefs.Set("Guns", ID + "IsPurchased", isPurchased);
				xDataPrefs.SaveAll();
			}
		}
	}

	public bool isEquiped;
	public bool IsEquiped {
		get {
			return isEquiped;
		}
		// Writes to storage and saves only when the value actually changes.
		set {
			if(isEquiped != value) {
				isEquiped = value;
				xDataPrefs.Set("Guns", ID + "IsEquiped", isEquiped);
				xDataPrefs.SaveAll();
			}
		}
	}

	
	public virtual int CurrentLevel {
		get {
			return currentLevel;
		}
		set {
			if(currentLevel != value) {
				currentLevel = value;
				xDataPrefs.Set("Guns", ID + "GunLevel", currentLevel);
				ResetCachedProperties();
				xDataPrefs.SaveAll();

                if(currentLevel == MaxLevel) {
                    AchievementManager.ReportToValue(AchievementType.GunXReachesTheTopLevel, currentLevel, ID);
                }
			}
		}
	}

	protected float currentDamage;
	public virtual float CurrentDamage {
		get {
			if(currentDamage == 0) {
				currentDamage = CaculateGunProperties.CaculateTulletDamage(this.CurrentLevel, this.Damage);
			}
			return currentDamage;
		}
	}
	
	/// <summary>
	/// Returns 0 at or above MaxLevel, which the UI shows as "Max".
	/// </summary>
	public virtual float NextLevelDamage {
		get {
			if(this.CurrentLevel < this.MaxLevel) {
				return CaculateGunProperties.CaculateTulletDamage(this.CurrentLevel + 1, this.Damage);
			} else {
				return 0;
			}
		}
	}
	
	protected float maxLevelDamage;
	public virtual float MaxLevelDamage {
		get {
			if(maxLevelDamage == 0) {
				maxLevelDamage = CaculateGunProperties.CaculateTulletDamage(MaxLevel, this.Damage);
			}
			return maxLevelDamage;
		}
	}

	protected int currentUpgradePrice;
	
	/// <summary>
	/// Computed from the current level and UpgradeParameter. At max level it is never computed and
	/// stays 0 after a reset.
	/// </summary>
	public virtual int CurrentUpgradePrice {
		get {
			if(currentUpgradePrice == 0 && CurrentLevel < MaxLevel) {
				currentUpgradePrice = CaculateGunProperties.CaculateUpgradeProce(CurrentLevel, UpgradeParameter);
			}
			return currentUpgradePrice;
		}
	}

	/// <summary>
	/// Loads stored values, using the current fields as defaults. The level setter only saves and
	/// clears caches when the loaded level differs, for example stored 3 against field 0. That is
	/// why currentDamage is cleared explicitly afterwards.
	/// </summary>
	public override void Init() {
		IsPurchased = xDataPrefs.Get<bool>("Guns", ID + "IsPurchased", IsPurchased);
		IsEquiped = xDataPrefs.Get<bool>("Guns", ID + "IsEquiped", IsEquiped);
		CurrentLevel = xDataPrefs.Get<int>("Guns", ID + "GunLevel", CurrentLevel);
		currentDamage = 0;
	}

	public virtual void ResetCachedProperties() {
		currentDamage = 0;
		currentUpgradePrice = 0;
	}
}
