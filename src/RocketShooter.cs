/*
 * Rocket weapon that fires pooled copies of a rocket model found under the gun. The Bullet getter
 * searches the children for "hjt_tou", attaches a RocketBullet to it and sets the explosion damage
 * from the gun. SpawnProjectiles spawns a copy from the "Projectile" pool, hides the model and
 * fires the copy from the operator transform. OnStop_Reload shows the model again.
 */
using UnityEngine;
using System;
using PathologicalGames;

public class RocketShooter : FPSWeaponShooter {

	private RocketBullet bullet;
	
	public RocketBullet Bullet {
		get {
			if (bullet == null) {
				// Falls back to this component's own transform when m_Transform is not yet set.
				Transform m_bulletTransform = FindInChildrean((m_Transform == null) ? transform : m_Transform, "hjt_tou");
				if (m_bulletTransform != null) {
					bullet = m_bulletTransform.gameObject.AddComponent<RocketBullet>();
					// Damage is copied only here, when the component is first created.
					bullet.Explosion.Damage = thisGun.CurrentDamage;
				}
			}
			return bullet;
		}
	}
	
	private Transform FindInChildrean (Transform parent, string name)
	{
		// Depth-first and case-insensitive, so the first match in child order wins; the parent
		// itself is never compared.
		foreach (Transform child in parent)
		{
			if (string.Equals(child.name, name, StringComparison.OrdinalIgnoreCase))
			{ 
				return child;
			}
			Transform result = FindInChildrean(child, name);
			if (result != null) {
				return result;
			}
		}
		
		return null;
	}

	public override void Activate ()
	{
		base.Activate ();
		
		if (Bullet != null) {
			Bullet.Range = 100;
		}
	}
	
	protected override void SpawnProjectiles()
	{
		if (Bullet != null) {
			Bullet.m_gameObject.SetActive(true);
			// The model is switched on only around the Spawn call, then hidden, so the launcher
			// shows no rocket until OnStop_Reload.
			Transform nTransform = PoolManager.Pools["Projectile"].Spawn(Bullet.m_transform, Bullet.m_transform.position, Bullet.m_transform.rotation);
			RocketBullet rBullet = nTransform.GetComponent<RocketBullet>();
			Bullet.m_gameObject.SetActive(false);
			rBullet.Fire(m_OperatorTransform);
		}
	}
	
	protected virtual void OnStop_Reload()
	{
		// The model is shown again only while Player.SetWeapon is inactive.
		if (Bullet != null && !Player.SetWeapon.Active) {
	         Bullet.m_gameObject.SetActive(true);
        }
	}
	
    public override void SetGun(GunModelGaming gun)
    {
        thisGun = gun;
        // Tap firing uses the same rate as held firing.
        ProjectileTapFiringRate = ProjectileFiringRate;
        if (!string.IsNullOrEmpty(gun.Scope1))
        {
            SniperScope.EnabledScope.Add(gun.Scope1);
        }
        if (!string.IsNullOrEmpty(gun.Scope2))
        {
            SniperScope.EnabledScope.Add(gun.Scope2);
        }
        // When the gun names no scope, "X1" is added to the list.
        if (SniperScope.EnabledScope.Count == 0)
        {
            SniperScope.EnabledScope.Add("X1");
        }
    }
}
