// Stand-in for Unity's Collider, SphereCollider and CharacterController (UnityEngine): shapes taken as bounding spheres in world space.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// Bounds here are the cube around the bounding sphere, so an upright capsule of radius 0.5
		/// and height 2 gives 2×2×2, where Unity fits the shape and gives 1×2×1.
		/// </summary>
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

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public Vector3 center;
		/// <summary>
		/// velocity is never set here and always reads zero, unlike Unity, where it reports the
		/// controller's movement.
		/// </summary>
		public Vector3 velocity { get; }
		internal override Vector3 LocalCenter => center;
		internal override float LocalRadius => Mathf.Max(radius, height * 0.5f);
	}
}
