// Stand-in for Unity's NavMeshAgent (UnityEngine): walks its object straight toward the destination each frame (no nav mesh).
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, stoppingDistance;
		public bool updateRotation = true;
		public int walkableMask = -1;
		public bool isStopped { get; set; }
		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		public NavMeshPathStatus pathStatus { get; private set; }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0f;
		Vector3 dest;
		public Vector3 destination { get => hasPath ? dest : transform.position; set => SetDestination(value); }
		/// <summary>
		/// Always returns true and marks the path complete at once, whereas Unity computes a path
		/// on the nav mesh and can report it as partial or invalid.
		/// </summary>
		public bool SetDestination(Vector3 target) { dest = target; hasPath = true; pathStatus = NavMeshPathStatus.PathComplete; return true; }
		public void Stop() { isStopped = true; velocity = Vector3.zero; }
		public void Resume() => isStopped = false;

		void Update()
		{
			float dt = Time.deltaTime;
			if (!hasPath || isStopped || dt <= 0f) { velocity = Vector3.zero; return; }
			var pos = transform.position;
			var d = dest - pos;
			float step = Mathf.Min(speed * dt, d.magnitude - stoppingDistance);
			if (step <= 0f) { velocity = Vector3.zero; return; }
			var dir = d.normalized;
			velocity = dir * (step / dt);
			transform.position = pos + dir * step;
			var flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1E-6f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
		}
	}
}
