// Stand-in for UFPS's vp_DamageHandler: health, delayed death with effects and sound, and timed respawn at the start position.
using System.Collections.Generic;
using UnityEngine;

public class vp_DamageHandler : MonoBehaviour
{
	public float MaxHealth = 1;
	public GameObject DeathEffect;
	public List<GameObject> DeathSpawnObjects = new List<GameObject>();
	public float MinDeathDelay;
	public float MaxDeathDelay;
	public bool Respawns = true;
	public float MinRespawnTime = 3;
	public float MaxRespawnTime = 3;
	public float RespawnCheckRadius = 1;
	public AudioClip DeathSound;
	public AudioClip RespawnSound;

	protected float m_CurrentHealth;
	protected AudioSource m_Audio;
	protected Vector3 m_StartPosition;
	protected Quaternion m_StartRotation;

	protected virtual void Awake()
	{
		m_Audio = GetComponent<AudioSource>();
		m_CurrentHealth = MaxHealth;
		m_StartPosition = transform.position;
		m_StartRotation = transform.rotation;
	}

	public virtual void Damage(float damage)
	{
		if (!enabled || !vp_Utility.IsActive(gameObject) || m_CurrentHealth <= 0)
			return;
		m_CurrentHealth = Mathf.Min(m_CurrentHealth - damage, MaxHealth);
		if (m_CurrentHealth > 0)
			return;
		PlaySound(DeathSound);
		vp_Timer.In(Random.Range(MinDeathDelay, MaxDeathDelay), Die);
	}

	public virtual void Die()
	{
		if (!enabled || !vp_Utility.IsActive(gameObject))
			return;
		RemoveBulletHoles();
		vp_Utility.Activate(gameObject, false);
		if (DeathEffect != null)
			Object.Instantiate(DeathEffect, transform.position, transform.rotation);
		foreach (GameObject o in DeathSpawnObjects)
			if (o != null)
				Object.Instantiate(o, transform.position, transform.rotation);
		if (Respawns)
			vp_Timer.In(Random.Range(MinRespawnTime, MaxRespawnTime), Respawn);
	}

	// Bullet holes are children that answer TryDestroyProjectile.
	protected virtual void RemoveBulletHoles()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform t in transform)
			children.Add(t);
		foreach (Transform t in children)
			t.gameObject.SendMessage("TryDestroyProjectile", SendMessageOptions.DontRequireReceiver);
	}

	// Waits while something on the blocking layers (28, 30) is at the start position.
	protected virtual void Respawn()
	{
		if (this == null)
			return;
		if (Physics.CheckSphere(m_StartPosition, RespawnCheckRadius, (1 << 28) | (1 << 30)))
		{
			vp_Timer.In(Random.Range(MinRespawnTime, MaxRespawnTime), Respawn);
			return;
		}
		Reset();
		Reactivate();
	}

	protected virtual void Reset()
	{
		m_CurrentHealth = MaxHealth;
		transform.position = m_StartPosition;
		transform.rotation = m_StartRotation;
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null && !body.isKinematic)
		{
			body.angularVelocity = Vector3.zero;
			body.velocity = Vector3.zero;
		}
	}

	protected virtual void Reactivate()
	{
		vp_Utility.Activate(gameObject);
		PlaySound(RespawnSound);
	}

	void PlaySound(AudioClip clip)
	{
		if (m_Audio == null)
			return;
		m_Audio.pitch = Time.timeScale;
		m_Audio.PlayOneShot(clip);
	}
}
