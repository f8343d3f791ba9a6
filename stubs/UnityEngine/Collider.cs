// Stand-in for Unity's Collider, SphereCollider, BoxCollider, CapsuleCollider and CharacterController (UnityEngine): shapes taken as bounding spheres in world space.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public Bounds bounds { get { Sphere(out var c, out var r); return new Bounds(c, Vector3.one * (2f * r)); } }
		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual float LocalRadius => 0.5f;
		internal void Sphere(out Vector3 center, out float radius)
		{
			var s = transform.lossyScale;
			center = transform.TransformPoint(LocalCenter);
			radius = LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
		internal bool Live => this && enabled && gameObject.activeInHierarchy;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override Vector3 LocalCenter => center;
		internal override float LocalRadius => radius;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		internal override Vector3 LocalCenter => center;
		internal override float LocalRadius => size.magnitude * 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
		public Vector3 center;
		public int direction = 1;
		internal override Vector3 LocalCenter => center;
		internal override float LocalRadius => Mathf.Max(radius, height * 0.5f);
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public Vector3 center;
		public Vector3 velocity { get; private set; }
		internal override Vector3 LocalCenter => center;
		internal override float LocalRadius => Mathf.Max(radius, height * 0.5f);
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.None;
		}
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
