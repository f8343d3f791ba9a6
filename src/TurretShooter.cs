/*
 * Turret shooter that takes bullets and shells from PoolManager pools, and in Start copies damage
 * and range from GameController.TulletUsing onto the bullet prefab and the AITurret's view range.
 * Each shot spawns ProjectileCount bullets with random roll and spread; each ejected shell gets an
 * impulse, the character's velocity and optional random spin.
 */
using PathologicalGames;
using UnityEngine;

public class TurretShooter : vp_Shooter
{
    private MobileHitscanBullet MobileHitscanBullet;

    /// <summary>
    /// Caches the MobileHitscanBullet on the projectile prefab on first access.
    /// </summary>
    private MobileHitscanBullet ProjectileBullet
    {
        get { 

			if(MobileHitscanBullet == null)
			{
				MobileHitscanBullet = ProjectilePrefab.GetComponent<MobileHitscanBullet>();
			}
            return MobileHitscanBullet;
        }      
    }

    protected override void SpawnProjectiles()
    {
        
        for (int i = 0; i < ProjectileCount; i++)
        {

            if (ProjectilePrefab != null)
            {
				Transform bullet=null;
				bullet  = PoolManager.Pools["Projectile"].Spawn(ProjectilePrefab.transform, m_OperatorTransform.position, m_OperatorTransform.rotation);
				bullet.localScale = new Vector3(ProjectileScale, ProjectileScale, ProjectileScale);
				// Random roll of 0 to 359 degrees, then a yaw within plus or minus
				// ProjectileSpread degrees.
				bullet.Rotate(0f, 0f, Random.Range(0, 360));
				bullet.Rotate(0f, Random.Range(-ProjectileSpread, ProjectileSpread), 0f);

                
            }

        }

    }

    protected override void EjectShell()
    {
        if (ShellPrefab == null)
            return;
        Transform shell=null;
        shell = PoolManager.Pools ["Shell"].Spawn (ShellPrefab.transform, m_OperatorTransform.position + m_OperatorTransform.TransformDirection (ShellEjectPosition), m_OperatorTransform.rotation);
		shell.localScale = new Vector3 (ShellScale, ShellScale, ShellScale);
        vp_Layer.Set (shell.gameObject, 29, false);
        
        if (shell.rigidbody)
        {
            // The impulse direction uses this transform, while the spawn point uses the operator
            // transform.
            Vector3 dir = transform.TransformDirection(ShellEjectDirection) * ShellEjectVelocity;
            shell.rigidbody.AddForce(dir, ForceMode.Impulse);
        }

        if (m_CharacterController)
        {
            Vector3 charVelocity = m_CharacterController.velocity;
            shell.rigidbody.AddForce(charVelocity, ForceMode.Acceleration);
        }

        if (ShellEjectSpin > 0)
        {
            // Either sign of a random Euler-angle torque is picked with equal odds.
            if (Random.value > 0.5)
            {
                shell.rigidbody.AddRelativeTorque(-Random.rotation.eulerAngles * ShellEjectSpin);
            }
            else
            {
                shell.rigidbody.AddRelativeTorque(Random.rotation.eulerAngles * ShellEjectSpin);
            }           
        }
    }

    protected override void Start()
    {
        base.Start();

        // Settings are written onto the first MobileHitscanBullet under the prefab, inactive
        // children included, so bullets instantiated from it afterwards carry them.
        MobileHitscanBullet bullet = ProjectilePrefab.GetComponentsInChildren<MobileHitscanBullet>(true)[0];
        AITurret turret = GetComponent<AITurret>();
        
        bullet.Damage = GameController.TulletUsing.CurrentDamage;

		bullet.Range = GameController.TulletUsing.Range;
		turret.ViewRange = GameController.TulletUsing.Range;


        // Shots per minute become seconds between shots: 120 per minute gives 0.5.
        ProjectileFiringRate = 60f / GameController.TulletUsing.FrequencyPerMin;
    }
}
