/*
 * Adapts the inherited damage handler to survivors. Start and OnSpawned both respawn. Respawn
 * waits a random time and retries while anything outside the Characters layer overlaps the start
 * spot, then refills health and reactivates. Bullet holes parented to the survivor go back to the
 * projectile pool.
 */
using UnityEngine;

public class SurvivorDamageHandler : HumanoidEnemyDamageHandler
{
    protected override void Start()
    {
        Respawn();
    }

    protected override void OnSpawned()
    {
        Start();
    }

    protected override void Respawn()
    {
        // A destroyed Unity object compares equal to null, so a delayed timer call after
        // destruction stops here.
        if (this == null) return;
        // ~(1 << layer) covers every layer except Characters, so only other obstacles block the
        // respawn.
        if (Physics.CheckSphere(m_StartPosition, RespawnCheckRadius, ~(1 << LayerMask.NameToLayer("Characters"))))
        {
            vp_Timer.In(Random.Range(MinRespawnTime, MaxRespawnTime), Respawn);
            return;
        }

        Reset();
        Reactivate();
    }

    protected override void Reset()
    {
        m_CurrentHealth = MaxHealth;

        // Velocity is cleared only on non-kinematic bodies.
        if (rigidbody != null && !rigidbody.isKinematic)
        {
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.velocity = Vector3.zero;
        }
    }

    protected override void Reactivate()
    {
        vp_Utility.Activate(gameObject);
        if (m_Audio != null)
        {
            m_Audio.pitch = Time.timeScale;
            m_Audio.PlayOneShot(RespawnSound);
        }
    }

    protected override void RemoveBulletHoles()
    {
        // Goes backwards by index: a despawned hole leaves the children, which would skip the next one.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform tran = transform.GetChild(i);
            var bulletholes = tran.GetComponents<MobileHitscanBullet>();
            if (bulletholes.Length > 0)
            {
                if (tran.gameObject.activeInHierarchy)
                {
                    PathologicalGames.PoolManager.Pools["Projectile"].Despawn(tran);
                }
            }
        }
    }
}
