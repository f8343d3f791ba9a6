using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Pooled hitscan bullet. After it is spawned it casts a ray forward; the first collider within
/// Range takes Damage through PlayerCauseDamage, and the bullet stays there as a hole for
/// LifeTime. A collider named like "Head" makes it a headshot.
/// </summary>
public class MobileHitscanBullet : MonoBehaviour
{
	public float Range = 100;
	public float Damage = 10;
	public float LifeTime = 5;
	public bool BulletEffect;
	// Skips Ignore Raycast, the safe area and base trigger layers, debris, the player and weapons.
	public int HitMask = ~((1 << 2) | (1 << 22) | (1 << 25) | (1 << 29) | (1 << 30) | (1 << 31));

	private Transform m_Transform;
	private bool fired = true;
	private vp_Timer.Handle despawnHandle = new vp_Timer.Handle();

	void Awake()
	{
		m_Transform = transform;
	}

	void OnSpawned()
	{
		m_Transform.parent = null;
		fired = false;
	}

	/// <summary>
	/// The ray is cast once the shooter has set this bullet's values and spread for the frame.
	/// </summary>
	void LateUpdate()
	{
		if (fired) return;
		fired = true;
		RaycastHit hit;
		if (!Physics.Raycast(m_Transform.position, m_Transform.forward, out hit, Range, HitMask))
		{
			TryDestroyProjectile();
			return;
		}
		m_Transform.position = hit.point;
		m_Transform.parent = hit.collider.transform;
		vp_Timer.In(LifeTime, TryDestroyProjectile, despawnHandle);

		IBase target = hit.collider.GetComponentInParent<IBase>();
		if (target == null || !target.isAlive) return;
		bool headShot = hit.collider.name.IndexOf("head", StringComparison.OrdinalIgnoreCase) >= 0;
		target.PlayerCauseDamage(Damage, headShot);
		// A sniper's headshot kill is replayed by the bullet camera.
		if (BulletEffect && headShot && !target.isAlive && target is IEnemyAI && GamingManager.Player != null)
		{
			GamingManager.Player.BulletEffectToPosition.Send(hit.point);
		}
	}

	public void TryDestroyProjectile()
	{
		despawnHandle.Cancel();
		if (PoolManager.Pools["Projectile"].IsSpawned(m_Transform))
		{
			PoolManager.Pools["Projectile"].Despawn(m_Transform);
		}
	}
}
