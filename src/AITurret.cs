using UnityEngine;

/// <summary>
/// Turret brain: turns toward the nearest living enemy within ViewRange and makes the shooter on
/// this object fire at it.
/// </summary>
public class AITurret : MonoBehaviour
{
	public float ViewRange = 30;

	private Transform m_Transform;
	private vp_Shooter shooter;
	private EnemyAIWithNavAgent target;

	void Awake()
	{
		m_Transform = transform;
		shooter = GetComponent<vp_Shooter>();
	}

	void Update()
	{
		if (target == null || !CanSee(target))
		{
			target = null;
			float nearest = float.MaxValue;
			foreach (EnemyAIWithNavAgent enemy in GamingManager.Enemies)
			{
				float distance = (enemy.EnemyTransform.position - m_Transform.position).sqrMagnitude;
				if (distance < nearest && CanSee(enemy))
				{
					nearest = distance;
					target = enemy;
				}
			}
		}
		if (target != null)
		{
			Collider body = target.collider;
			m_Transform.LookAt(body != null ? body.bounds.center : target.EnemyTransform.position);
			shooter.TryFire();
		}
	}

	private bool CanSee(EnemyAIWithNavAgent enemy)
	{
		return enemy.isAlive && enemy.gameObject.activeInHierarchy && (enemy.EnemyTransform.position - m_Transform.position).sqrMagnitude <= ViewRange * ViewRange;
	}
}
