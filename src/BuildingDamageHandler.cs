/*
 * Damage handler for the base building, whose health is kept in GamingManager.BaseBuildingHealth
 * and not in the handler. Awake registers the instance as GamingManager.BaseBuilding and hooks
 * Respawn to the restart and revive delegates. Damage lowers the shared health. When health
 * reaches zero, it plays the death sound and schedules Die, which calls GameOver, hides the object
 * and spawns death effects from the "DeathSpawnObjects" pool. Update also calls Die whenever the
 * shared health is zero, so setting it to zero elsewhere ends the game too.
 */
using UnityEngine;
using PathologicalGames;

public class BuildingDamageHandler : vp_DamageHandler,IBase,IBuilding {

    private Vector3 m_Position;

    public bool isAlive
    {
        get { return GamingManager.BaseBuildingHealth > 0; }
    }

    public Vector3 BuildingPosition
    {
        get { return m_Position; }
    }
	protected override void Awake ()
	{
		base.Awake ();

        GamingManager.BaseBuilding = this;
	    m_Position = transform.position;

        // Both are removed in OnDestroy so the shared delegates stop calling a destroyed building.
        GamingManager.RestartDelegate += Respawn;
        GamingManager.ReviveDelegate += Respawn;
	}

    protected virtual void OnDestroy()
    {
        GamingManager.RestartDelegate -= Respawn;
        GamingManager.ReviveDelegate -= Respawn;
    }

    void Update()
    {
        // Copies the shared health into the base class field each frame so base members see the
        // current value.
        m_CurrentHealth = GamingManager.BaseBuildingHealth;
        if (!isAlive)
        {
            Die();
        }
    }

	public override void Damage (float damage)
	{
		if (!enabled)
			return;
		
		if (!vp_Utility.IsActive(gameObject))
			return;
		
		if (GamingManager.BaseBuildingHealth<=0)
			return;
		
         // Min stops negative damage from raising health, and the int cast truncates: 50 - 12.7
         // gives 37.3, which is stored as 37.
         GamingManager.BaseBuildingHealth = (int)Mathf.Min(GamingManager.BaseBuildingHealth-damage, GamingManager.BaseBuildingHealth);
        
        if (GamingManager.BaseBuildingHealth <= 0)
		{
			// if we have an audio source, play the death sound
			if (m_Audio != null) {
				m_Audio.pitch = Time.timeScale;
				m_Audio.PlayOneShot(DeathSound);
			}
			
			// wait a bit with the actual dying so the death sound can be heard
			vp_Timer.In(Random.Range(MinDeathDelay, MaxDeathDelay), Die);
			return;
		}
	}
	
	public override void Die ()
	{
        // GameOver comes before the enabled and active checks, so it runs on every call, including
        // a delayed one after the object is already hidden.
        GamingManager.GameOver();
		
        if (!enabled || !vp_Utility.IsActive(gameObject))
            return;
		
        RemoveBulletHoles();
        vp_Utility.Activate(gameObject, false);
        
        if (DeathEffect != null)
        {
            PoolManager.Pools["DeathSpawnObjects"].Spawn(DeathEffect.transform, transform.position, transform.rotation);
        }
		
        foreach (GameObject o in DeathSpawnObjects)
        {
            if (o != null)
                PoolManager.Pools["DeathSpawnObjects"].Spawn(o.transform, transform.position, transform.rotation);
        }
	}
	
	protected virtual void OnSpawned()
	{
		Respawn();
	}
	
	protected override void Respawn()
	{
	    // Unity's null comparison is true for a destroyed object, and a pending timer or delegate
	    // can still call this.
	    if (this == null)
	        return;

        // While anything on layers 28 or 30 lies within RespawnCheckRadius of the start position,
        // respawning is retried after a random delay.
        if (Physics.CheckSphere(m_StartPosition, RespawnCheckRadius, (1 << 28) | (1 << 30)))
		{
			// try again in a few seconds
			vp_Timer.In(Random.Range(MinRespawnTime, MaxRespawnTime), Respawn);
			
			return;
			
		}
		
		Reset();
		
		Reactivate();
	}
	
	protected override void Reset()
	{
		if (rigidbody != null && !rigidbody.isKinematic)
		{
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	protected override void Reactivate()
	{
		vp_Utility.Activate(gameObject, true);
		
		if (m_Audio != null)
		{
			m_Audio.pitch = Time.timeScale;
			m_Audio.PlayOneShot(RespawnSound);
		}
	}
	
	/// <summary>
	/// despawn any child game objects that have MobileHitscanBullets
	/// components in them
	/// </summary>
	protected override void RemoveBulletHoles()
	{
		// Goes backwards by index: a despawned hole leaves the children, which would skip the next one.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform t = transform.GetChild(i);
			MobileHitscanBullet[] bullets = t.GetComponents<MobileHitscanBullet>();
			
			// Only active children that carry a MobileHitscanBullet go back to the pool.
			if (bullets.Length == 0 || !t.gameObject.activeInHierarchy)
				continue;
			
			PoolManager.Pools["Projectile"].Despawn(t);
		}
	}

    public void PlayerCauseDamage(float damage, bool isHeadShot = false)
    {
        
    }

    public void SetExploasion()
    {
    }
}
