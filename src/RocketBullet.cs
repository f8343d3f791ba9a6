using UnityEngine;
using PathologicalGames;

/// <summary>
/// Pooled rocket. Awake records the default parent and local pose so ResetPosition can put the
/// rocket back on the weapon.
/// </summary>
public class RocketBullet : MonoBehaviour
{
	public Transform m_transform;
	public GameObject m_gameObject;
	
	private Transform defParent;
	private Vector3 defaultLocalPos;
	private Quaternion defaultLocalRot;
	
	private GameObject explosionSpawnItem;
	
	protected Rigidbody m_rigidbody;
	public float Range = 100f;
	
	protected SphereCollider c;
	
	private vp_Timer.Handle fallbackHandle = new vp_Timer.Handle();

	public GameObject ExplosionSpawnItem
	{
		get
		{
			if (explosionSpawnItem == null) {
				explosionSpawnItem = Resources.Load("Game/ExplosionSpawnItem") as GameObject;
			}
			return explosionSpawnItem;
		}
	}
	
	public FPSExplosion Explosion {
		get {
			if (explosion == null) {
				// Uses the first FPSExplosion under the prefab, including inactive ones. It throws
				// if there is none.
				explosion = ExplosionSpawnItem.GetComponentsInChildren<FPSExplosion>(true)[0];
			}
			return explosion;
		}
	}
	
	private FPSExplosion explosion;
	
	#region Initialization
	
	void Awake()
	{
		// set self references
		m_transform = transform;
		m_gameObject = gameObject;
		
		defParent = m_transform.parent;
		defaultLocalPos = m_transform.localPosition;
		defaultLocalRot = m_transform.localRotation;
		
		// try to initialize the collider hit radius
		c = collider as SphereCollider;
		if (c == null)
			c = m_gameObject.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 0.3f;
		c.center = Vector3.zero;
		// collider stays off until the projectile is fired
		c.enabled = false;
		
		// try to initialize the rigidbody
		m_rigidbody = rigidbody;
		if (m_rigidbody == null)
			m_rigidbody = m_gameObject.AddComponent<Rigidbody>();
		m_rigidbody.useGravity = false;
		m_rigidbody.angularDrag = 0;
		m_rigidbody.drag = 0;
		
		Explosion.parentCollider = c;
	}

	public void ResetPosition()
	{
		m_rigidbody.velocity = Vector3.zero;
		m_gameObject.SetActive(true);
		m_transform.parent = defParent;
		m_transform.localPosition = defaultLocalPos;
		m_transform.localRotation = defaultLocalRot;
	}
	#endregion
	
	public void Fire(Transform m_OperatorTransform)
	{
		
		// Detached so the rocket flies in world space instead of following the weapon.
		m_transform.parent = null;
		c.enabled = true;
		vp_Layer.Set(m_gameObject, 29, true);
		m_rigidbody.velocity = Vector3.zero;
		m_transform.position = m_OperatorTransform.position;
		m_transform.rotation = m_OperatorTransform.rotation;
		m_rigidbody.AddRelativeForce(Vector3.forward * 1500);
		
		// Five-second fallback that explodes a rocket that hit nothing. The activeInHierarchy
		// check skips rockets that were already despawned by a hit; firing again replaces the
		// last flight's fallback, so a reused rocket keeps its full five seconds.
		vp_Timer.In(5, delegate {
			if(m_gameObject.activeInHierarchy){
				// Passing null is fine because OnTriggerEnter never reads other.
				OnTriggerEnter(null);
			}
		}, fallbackHandle);
	}
	
	void OnTriggerEnter(Collider other)
	{
		m_rigidbody.velocity = Vector3.zero;
		PoolManager.Pools["Projectile"].Despawn(m_transform);
		
		vp_Utility.Instantiate(ExplosionSpawnItem, m_transform.position, m_transform.rotation);
	}
}
