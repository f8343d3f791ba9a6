using UnityEngine;

/// <summary>
/// Stats by level: each level adds the gun type's rate of the base damage and ammo (at least one
/// round) and divides the base reload time by the same growth; turrets grow 10% damage and 5% fire
/// rate a level. The shop draws them on fixed scales (damage to 320, ammo to 120, reload 5 s to 0.6 s).
/// </summary>
public static class CaculateGunProperties
{
	// SniperRifle, SecondaryGun, RPG
	static readonly float[] rates = { 0.12f, 0.08f, 0.1f };

	public static float CaculateGunDamage(int level, float damage, GunTypes type)
	{
		return damage * (1 + rates[(int)type] * level);
	}

	public static int CaculateGunMaxAmmo(int level, int maxAmmo, GunTypes type)
	{
		return maxAmmo + Mathf.Max(1, Mathf.RoundToInt(maxAmmo * rates[(int)type])) * level;
	}

	public static float CaculateGunReloadDuration(int level, float reloadDuration, GunTypes type)
	{
		return reloadDuration / (1 + rates[(int)type] * level);
	}

	public static float CaculateTulletDamage(int level, float damage)
	{
		return damage * (1 + 0.1f * level);
	}

	public static float CaculateTulletFrequencyPerMin(int level, float frequencyPerMin)
	{
		return frequencyPerMin * (1 + 0.05f * level);
	}

	/// <summary>
	/// The price of the step from level to level + 1.
	/// </summary>
	public static int CaculateUpgradeProce(int level, float upgradeParameter)
	{
		return Mathf.RoundToInt(upgradeParameter * (level + 1));
	}
}
