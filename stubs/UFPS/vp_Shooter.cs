// Stand-in for UFPS's vp_Shooter: fires ProjectilePrefab copies at a firing rate and ejects shells.
using UnityEngine;

public class vp_Shooter : vp_Component
{
	public GameObject ProjectilePrefab;
	public float ProjectileScale = 1;
	public float ProjectileFiringRate = 0.3f;
	public int ProjectileCount = 1;
	public float ProjectileSpread;
	public AudioClip SoundFire;

	public GameObject ShellPrefab;
	public float ShellScale = 1;
	public Vector3 ShellEjectPosition = new Vector3(1, 0, 1);
	public Vector3 ShellEjectDirection = new Vector3(1, 1, 1);
	public float ShellEjectVelocity = 0.2f;
	public float ShellEjectSpin;

	protected Transform m_OperatorTransform;
	protected CharacterController m_CharacterController;
	protected AudioSource m_Audio;
	protected float m_NextAllowedFireTime;

	protected override void Awake()
	{
		base.Awake();
		m_OperatorTransform = m_Transform;
	}

	protected virtual void Start()
	{
		m_Audio = GetComponent<AudioSource>();
		m_CharacterController = m_Transform.root.GetComponentInChildren<CharacterController>();
	}

	public virtual bool TryFire()
	{
		if (Time.time < m_NextAllowedFireTime)
			return false;
		Fire();
		return true;
	}

	/// <summary>
	/// Projectiles and the shell appear in the same frame as the shot. UFPS's shooter can delay
	/// each of them and also shows a muzzle flash, which this stub has no fields for.
	/// </summary>
	protected virtual void Fire()
	{
		m_NextAllowedFireTime = Time.time + ProjectileFiringRate;
		if (m_Audio != null && SoundFire != null)
		{
			m_Audio.pitch = Time.timeScale;
			m_Audio.PlayOneShot(SoundFire);
		}
		SpawnProjectiles();
		if (ShellPrefab != null)
			EjectShell();
	}

	protected virtual void SpawnProjectiles()
	{
		if (ProjectilePrefab == null)
			return;
		for (int i = 0; i < ProjectileCount; i++)
		{
			GameObject p = (GameObject)Object.Instantiate(ProjectilePrefab, m_OperatorTransform.position, m_OperatorTransform.rotation);
			p.transform.localScale = new Vector3(ProjectileScale, ProjectileScale, ProjectileScale);
			p.transform.Rotate(0, Random.Range(-ProjectileSpread, ProjectileSpread), 0);
			p.transform.Rotate(Random.Range(-ProjectileSpread, ProjectileSpread), 0, 0);
		}
	}

	protected virtual void EjectShell()
	{
		GameObject s = (GameObject)Object.Instantiate(ShellPrefab, m_OperatorTransform.position + m_OperatorTransform.TransformDirection(ShellEjectPosition), m_OperatorTransform.rotation);
		s.transform.localScale = new Vector3(ShellScale, ShellScale, ShellScale);
		Rigidbody body = s.GetComponent<Rigidbody>();
		if (body == null)
			return;
		body.AddForce(m_Transform.TransformDirection(ShellEjectDirection) * ShellEjectVelocity, ForceMode.Impulse);
		if (m_CharacterController != null)
			body.AddForce(m_CharacterController.velocity, ForceMode.Acceleration);
		if (ShellEjectSpin > 0)
			body.AddRelativeTorque(Random.rotation.eulerAngles * ShellEjectSpin * (Random.value > 0.5f ? 1 : -1));
	}
}
