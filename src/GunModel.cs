/*
 * Extends the turret model with gun-only stats: ammo, reload time, area, gun type, two scope
 * strings and an unlock level. Level-dependent values come from CaculateGunProperties with the gun
 * type passed in. Current-level and max-level values are cached in fields, and a field holding 0
 * is recomputed on its next read. The base CurrentLevel setter calls ResetCachedProperties, which
 * clears the current-level caches so they follow a level change. Next-level values are recomputed
 * on every read and are 0 at max level, which the shop panel shows as "Max".
 */
using UnityEngine;

[System.Serializable]
public class GunModel : TulletModel {


	public GunModel() {}

	/// <summary>
	/// Assigns through the properties, so ID and Name are stored trimmed, and a null iD or name
	/// throws when Trim is called.
	/// </summary>
	public GunModel(string iD, string name, int maxAmmo, int maxLevel, float damage, float frequencyPerMin, float range, 
	                float reloadDuration, float aOE, int price, 
	                float upgradeParameter, GunTypes gunType, string scope1, string scope2, int unlokcLevel) {
		this.ID = iD;
		this.Name = name;
		this.MaxAmmo = maxAmmo;
		this.MaxLevel = maxLevel;
		this.Damage= damage;
		this.FrequencyPerMin = frequencyPerMin;
		this.Range = range;
		this.ReloadDuration = reloadDuration;
		this.AOE = aOE;
		this.Price = price;
		this.UpgradeParameter = upgradeParameter;
		this.GunType = gunType;
		this.Scope1 = scope1;
		this.Scope2 = scope2;
		this.UnlokcLevel = unlokcLevel;

	}
	
	/// <summary>
	/// The getter returns the raw stored rate and skips the per-level scaling that the base getter
	/// applies. The setter still stores the value through the base property.
	/// </summary>
	public override float FrequencyPerMin {
		get {
			return frequencyPerMin;
		}
		set {
			base.FrequencyPerMin = value;
		}
	}
	
	public int maxAmmo;
	public int MaxAmmo {
		get {
			return maxAmmo;
		}
		set {
			maxAmmo = value;
		}
	}
	
	public float reloadDuration;
	public float ReloadDuration {
		get {
			return reloadDuration;
		}
		set {
			reloadDuration = value;
		}
	}
	
	public float aOE;
	public float AOE {
		get {
			return aOE;
		}
		set {
			aOE = value;
		}
	}
	
	public GunTypes gunType;
	public GunTypes GunType {
		get {
			return gunType;
		}
		set {
			gunType = value;
		}
	}
	
	public string scope1;
	public string Scope1 {
		get {
			return scope1;
		}
		set {
			scope1 = value;
		}
	}
	
	public string scope2;
	public string Scope2 {
		get {
			return scope2;
		}
		set {
			scope2 = value;
		}
	}
	
	public int unlokcLevel;
	public int UnlokcLevel {
		get {
			return unlokcLevel;
		}
		set {
			unlokcLevel = value;
		}
	}

	private float currentReloadDuration;
	private int currentMaxAmmo;

	/// <summary>
	/// Uses the gun-type damage formula instead of the turret one. A cached 0 means "not computed",
	/// so a formula that yields exactly 0 runs again on every read.
	/// </summary>
	public override float CurrentDamage {
		get {
			if(currentDamage == 0) {
				currentDamage = CaculateGunProperties.CaculateGunDamage(this.CurrentLevel, this.Damage, this.GunType);
			}
			return currentDamage;
		}
	}

	public float CurrentReloadDuration {
		get {
			if(currentReloadDuration == 0) {
				currentReloadDuration = CaculateGunProperties.CaculateGunReloadDuration(this.CurrentLevel, this.ReloadDuration, this.GunType);
			}
			return currentReloadDuration;
		}
	}

	/// <summary>
	/// Cached the same way as damage. ResetCachedProperties clears it to 0 when the level changes.
	/// </summary>
	public int CurrentMaxAmmo {
		get {
			if(currentMaxAmmo == 0) {
				currentMaxAmmo = CaculateGunProperties.CaculateGunMaxAmmo(this.CurrentLevel, this.MaxAmmo, this.GunType);
			}
			return currentMaxAmmo;
		}
	}

	/// <summary>
	/// Returns 0 once CurrentLevel reaches MaxLevel. SetLengthChangeSliderValues treats a next
	/// value of 0 as the "Max" case.
	/// </summary>
	public override float NextLevelDamage {
		get {
			if(this.CurrentLevel < this.MaxLevel) {
				return CaculateGunProperties.CaculateGunDamage(this.CurrentLevel + 1, this.Damage, this.GunType);
			} else {
				return 0;
			}
		}
	}

	public float NextLevelReloadDuration {
		get {
			if(this.CurrentLevel < this.MaxLevel) {
				return CaculateGunProperties.CaculateGunReloadDuration(this.CurrentLevel + 1, this.ReloadDuration, this.GunType);
			} else {
				return 0;
			}
		}
	}

	public float NextLevelMaxAmmo {
		get {
			if(this.CurrentLevel < this.MaxLevel) {
				// The integer ammo result is widened to float for the slider code.
				return CaculateGunProperties.CaculateGunMaxAmmo(this.CurrentLevel + 1, this.MaxAmmo, this.GunType);
			} else {
				return 0;
			}
		}
	}

	/// <summary>
	/// These max-level caches are not cleared by ResetCachedProperties because they depend only on
	/// MaxLevel, the base stat and the gun type, not on the current level.
	/// </summary>
	private float maxLevelReloadDuration;
	private float maxLevelMaxAmmo;

	public override float MaxLevelDamage {
		get {
			if(maxLevelDamage == 0) {
				maxLevelDamage = CaculateGunProperties.CaculateGunDamage(MaxLevel, this.Damage, this.GunType);
			}
			return maxLevelDamage;
		}
	}

	public float MaxLevelReloadDuration {
		get {
			if(maxLevelReloadDuration == 0) {
				maxLevelReloadDuration = CaculateGunProperties.CaculateGunReloadDuration(MaxLevel, this.ReloadDuration, this.GunType);
			}
			return maxLevelReloadDuration;
		}
	}

	public float MaxLevelMaxAmmo {
		get {
			if(maxLevelMaxAmmo == 0) {
				maxLevelMaxAmmo = CaculateGunProperties.CaculateGunMaxAmmo(MaxLevel, this.MaxAmmo, this.GunType);
			}
			return maxLevelMaxAmmo;
		}
	}

	public override void Init() {
		base.Init();
	}

	/// <summary>
	/// The base CurrentLevel setter calls this. It clears the inherited damage and upgrade-price
	/// caches first, then the gun-only ones.
	/// </summary>
	public override void ResetCachedProperties() {
		base.ResetCachedProperties();
		currentReloadDuration = 0;
		currentMaxAmmo = 0;
	}
}
