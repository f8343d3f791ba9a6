using UnityEngine;
using PathologicalGames;


public class HumanoidEnemyDamageHandler : vp_DamageHandler
{
	public override void Damage(float damage) {
		if(!enabled)
			return;
		if(!vp_Utility.IsActive(gameObject))
			return;
		// Once health reaches zero, further hits return here, so Die is scheduled only once per
		// life.
		if(m_CurrentHealth <= 0.0f)	// no use damaging it if its dead
			return;

		// Mathf.Min keeps health at or below MaxHealth, so negative damage heals without
		// overfilling: 80 health, -30 damage, 100 max gives 100.
		m_CurrentHealth = Mathf.Min(m_CurrentHealth - damage, MaxHealth);

		// play fall sound
		if(m_CurrentHealth <= 0.0f) {
			if (m_Audio != null)
			{
                // Pitch follows Time.timeScale, so the death sound slows down during slow-motion
                // effects.
                m_Audio.pitch = Time.timeScale;
                m_Audio.PlayOneShot(DeathSound);
			}
			// Die runs after a random delay in [MinDeathDelay, MaxDeathDelay), letting the death
			// sound start before the object disappears.
			vp_Timer.In(Random.Range(MinDeathDelay, MaxDeathDelay), Die);
		}
	}

    protected virtual void Start() 
    {
        // Start goes through Respawn, so an enemy placed overlapping layers 28 or 30 waits until
        // the spot is clear.
        Respawn();
    }

    protected virtual void OnSpawned()
    {
        // Pooled reuse reruns the same respawn check as a fresh start, at the spot it is spawned at.
        m_StartPosition = transform.position;
        Start();
    }

	// respawns the enemy, after a small delay, if it is still colliding with anything
	// important thing to know is, this will be called even when the enemy *is* colliding
	// at game start, so don't be afraid to leave the enemy in the scene colliding, and if
	// it has a 'startEffect' it will play when the level starts.
	protected override void Respawn()
	{
		if(this == null) // NOTE: sometimes enemies are still added to the respawn queue
			return;		// after they are destroyed, so we need this

		// if we are still colliding with something - try again in a while (prevents
		// enemies from being stuck colliding with geometry or each other)
		if (Physics.CheckSphere(m_StartPosition, RespawnCheckRadius, (1 << 28) | (1 << 30)))
		{
			vp_Timer.In(Random.Range(MinRespawnTime, MaxRespawnTime), Respawn); // try again after a while
			return;
		}
		
		Reset();
		Reactivate();
	}


    protected override void Reset()
    {
        m_CurrentHealth = MaxHealth;
        transform.position = m_StartPosition;
        if (rigidbody != null && !rigidbody.isKinematic)
        {
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.velocity = Vector3.zero;
        }
    }

    protected override void Reactivate()
    {
        vp_Utility.Activate(gameObject);
        // play start sound
        if (m_Audio != null)
        {
            m_Audio.pitch = Time.timeScale;
            m_Audio.PlayOneShot(RespawnSound);
        }
    }

    protected override void RemoveBulletHoles()
    {
        MobileHitscanBullet[] bulletHoles = transform.GetComponentsInChildren<MobileHitscanBullet>();

        foreach (MobileHitscanBullet item in bulletHoles)
        {
            item.TryDestroyProjectile();
        }
    }

    // what to do when its time to die
    public override void Die()
    {
        if (!enabled)
            return;
        if (!vp_Utility.IsActive(gameObject))
            return;

        RemoveBulletHoles();

		// Pooled instances go back to the "Humanoid" pool; enemies placed in the scene are only
		// deactivated.
		bool pooled = PoolManager.Pools["Humanoid"].IsSpawned(this.transform);
		if(pooled)
		{
		    PoolManager.Pools["Humanoid"].Despawn(this.transform);
		}
		else
		{
		    gameObject.SetActive(false);
		}

        if (DeathEffect != null)
        {
            PoolManager.Pools["DeathSpawnObjects"].Spawn(DeathEffect.transform, transform.position, transform.rotation);
        }

		foreach(GameObject item in DeathSpawnObjects)
        {
			if(item != null)
            {
                // Each prefab's own position is used as an offset from the enemy's position.
                PoolManager.Pools["DeathSpawnObjects"].Spawn(item.transform, transform.position + item.transform.position, transform.rotation);           
            }
        }		


		// respawn this enemy after a while; a pooled one comes back only through its pool
		if(Respawns && !pooled)
			vp_Timer.In(Random.Range(MinRespawnTime, MaxRespawnTime), Respawn);
    }
}
