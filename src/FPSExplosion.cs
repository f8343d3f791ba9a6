using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Explosion of a rocket. When it starts, everything damageable within Radius takes Damage from
/// the player and is thrown by the blast; a kill is replayed by the explosion camera.
/// </summary>
public class FPSExplosion : MonoBehaviour
{
	public float Radius = 5;
	public float Damage = 10;
	public float LifeTime = 3;
	public Collider parentCollider;

	void Start()
	{
		Vector3 position = transform.position;
		HashSet<IBase> damaged = new HashSet<IBase>();
		bool killed = false;
		foreach (Collider c in Physics.OverlapSphere(position, Radius))
		{
			if (c == parentCollider) continue;
			IBase target = c.GetComponentInParent<IBase>();
			if (target == null || !target.isAlive || !damaged.Add(target)) continue;
			target.SetExploasion();
			target.PlayerCauseDamage(Damage);
			killed |= !target.isAlive && target is IEnemyAI;
		}
		if (killed && GamingManager.Player != null)
		{
			GamingManager.Player.ExplosionEffectToPosition.Send(position);
		}
		Destroy(transform.root.gameObject, LifeTime);
	}
}
