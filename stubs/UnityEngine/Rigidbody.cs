// Stand-in for Unity's Rigidbody (UnityEngine): holds body settings; forces change velocity, and a non-kinematic body drifts by its velocity (no gravity, no collisions).
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

	public class Rigidbody : Component
	{
		/// <summary>
		/// Force and Acceleration always scale by this step, even if the fixed timestep has been
		/// changed, whereas Unity uses Time.fixedDeltaTime.
		/// </summary>
		const float FixedStep = 0.02f;
		public bool isKinematic, useGravity = true;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public Vector3 velocity, angularVelocity;
		static Vector3 Delta(Vector3 f, ForceMode mode, float mass) => mode switch
		{
			ForceMode.Force => f * (FixedStep / mass), ForceMode.Acceleration => f * FixedStep, ForceMode.Impulse => f / mass, _ => f
		};
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Delta(force, mode, mass); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
		/// <summary>
		/// Torque is divided by mass, whereas Unity divides it by the body's inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Delta(torque, mode, mass); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);
		internal void Move(float dt)
		{
			if (isKinematic) return;
			velocity *= Mathf.Clamp01(1f - dt * drag);
			angularVelocity *= Mathf.Clamp01(1f - dt * angularDrag);
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}
}
