// Stand-in for UFPS's vp_FPCamera: first-person mouse look with yaw/pitch limits and field-of-view zoom.
using UnityEngine;

public class vp_FPCamera : vp_Component
{
	public Vector2 MouseSensitivity = new Vector2(5, 5);
	public float MouseSmoothWeight = 0.5f;
	public bool MouseAcceleration;
	public float MouseAccelerationThreshold = 0.4f;
	public Vector2 RotationPitchLimit = new Vector2(90, -90);
	public Vector2 RotationYawLimit = new Vector2(-360, 360);
	public float RenderingFieldOfView = 60;
	public float RenderingZoomDamping = 0.2f;
	public float Yaw, Pitch;

	/// <summary>
	/// Nothing in this stub writes m_MouseMove or m_FinalZoomTime, and MouseSmoothWeight,
	/// MouseAcceleration and RenderingZoomDamping are never read. So there is no input, smoothing
	/// or acceleration as in UFPS.
	/// </summary>
	protected Vector2 m_MouseMove;
	protected float m_FinalZoomTime;
	protected Camera m_Camera;

	protected override void Awake()
	{
		base.Awake();
		m_Camera = GetComponent<Camera>();
		Vector3 euler = m_Transform.eulerAngles;
		Yaw = euler.y > 180 ? euler.y - 360 : euler.y;
		Pitch = euler.x > 180 ? euler.x - 360 : euler.x;
	}

	protected virtual void Update()
	{
		UpdateMouseLook();
		m_Transform.rotation = Quaternion.Euler(Pitch, Yaw, 0);
		UpdateZoom();
	}

	protected virtual void UpdateMouseLook()
	{
		Vector2 move = vp_Utility.NaNSafeVector2(m_MouseMove);
		Yaw = Mathf.Clamp(Yaw + move.x * MouseSensitivity.x, RotationYawLimit.x, RotationYawLimit.y);
		Pitch = Mathf.Clamp(Pitch - move.y * MouseSensitivity.y, -RotationPitchLimit.x, -RotationPitchLimit.y);
	}

	// The field of view closes on RenderingFieldOfView linearly, reaching it at m_FinalZoomTime.
	protected virtual void UpdateZoom()
	{
		if (m_Camera == null)
			return;
		float left = m_FinalZoomTime - Time.time;
		float t = left <= 0 ? 1 : Time.deltaTime / (Time.deltaTime + left);
		m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, RenderingFieldOfView, t);
	}
}
