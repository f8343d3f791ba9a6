// Stand-in for Unity's Physics (UnityEngine): raycasts and overlap checks against bounding spheres of enabled colliders, trigger messages, rigidbody drift.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Live(int layerMask)
		{
			var l = new List<Collider>();
			foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) l.Add(c);
			return l;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var all = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = default;
			foreach (var h in all) if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
			return hitInfo.collider != null;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Live(layerMask))
			{
				c.Sphere(out var center, out float r);
				var oc = ray.origin - center;
				float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
				if (q <= 0f || disc < 0f) continue;
				float t = -b - Mathf.Sqrt(disc);
				if (t < 0f || t > maxDistance) continue;
				var p = ray.GetPoint(t);
				hits.Add(new RaycastHit { point = p, normal = (p - center).normalized, distance = t, collider = c });
			}
			return hits.ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var l = new List<Collider>();
			foreach (var c in Live(layerMask)) { c.Sphere(out var center, out float r); if ((center - position).sqrMagnitude <= (r + radius) * (r + radius)) l.Add(c); }
			return l.ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;

		internal static void Step()
		{
			foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb.gameObject.activeInHierarchy) rb.Move(Time.deltaTime);
			var cs = Live(AllLayers);
			var now = new HashSet<(Collider, Collider)>();
			var spheres = new (Vector3 c, float r)[cs.Count];
			for (int i = 0; i < cs.Count; i++) { cs[i].Sphere(out var c, out float r); spheres[i] = (c, r); }
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					// Any overlapping pair where one collider is a trigger gets messages, with no
					// Rigidbody check, whereas Unity sends trigger messages only when at least one
					// of the two objects has a Rigidbody.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					float rr = spheres[i].r + spheres[j].r;
					if ((spheres[i].c - spheres[j].c).sqrMagnitude > rr * rr) continue;
					bool was = touching.Contains((a, b)) || touching.Contains((b, a));
					now.Add((a, b));
					Send(a, b, was ? "OnTriggerStay" : "OnTriggerEnter");
				}
			foreach (var (a, b) in touching)
				if (!now.Contains((a, b)) && !now.Contains((b, a)) && a.Live && b.Live) Send(a, b, "OnTriggerExit");
			touching = now;
		}

		static void Send(Collider a, Collider b, string message)
		{
			if (a.Live && b.Live) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (a.Live && b.Live) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
