/*
 * A first-person camera that takes its look input from the MouseMove property and turns it into
 * yaw and pitch, with optional acceleration and angle limits. The OnValue_ properties expose field
 * of view and zoom damping.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FPSCamera : vp_FPCamera
{
    public Vector2 MouseMove { get { return m_MouseMove; } set { m_MouseMove = value; } }
    
    float OnValue_FPSCameraRenderingFieldOfView
    {
        get {return RenderingFieldOfView;}
        set { RenderingFieldOfView = value; }
    }

    float OnValue_FPSCameraRenderingZoomDamping
    {
        get { return RenderingZoomDamping; }
        // Setting the damping also moves the zoom end time to now plus the damping value.
        set { RenderingZoomDamping = value; m_FinalZoomTime = Time.time + RenderingZoomDamping; }
    }

    protected override void UpdateMouseLook()
    {
        Vector2 mouseMove = MouseMove;
        MouseSmoothWeight = Mathf.Clamp01(MouseSmoothWeight);

        Vector2 totalMoveCount = Vector2.zero;
        float totalCount = 0;
        // The weight is clamped to 0..1 and the divisor is floored at 1, so the weight scales the
        // move directly: 0.5 halves it and 0 stops looking.
        totalMoveCount += mouseMove * MouseSmoothWeight;
        totalCount += 1 * MouseSmoothWeight;

        totalCount = Mathf.Max(1.0f, totalCount);
        Vector2 smoothMove = vp_Utility.NaNSafeVector2(totalMoveCount / totalCount);

        float accelerationBonus = 0.0f;
        float absX = Mathf.Abs(smoothMove.x);
        float absY = Mathf.Abs(smoothMove.y);
        if (MouseAcceleration)
        {
            float mouseAccelCoefficient = Mathf.Sqrt((absX * absX) + (absY * absY)) / Delta;
            // Speed at or below the threshold adds nothing; above it, the full speed per Delta is
            // added to the sensitivity.
            accelerationBonus = (mouseAccelCoefficient <= MouseAccelerationThreshold) ? 0.0f : mouseAccelCoefficient;
        }

        Yaw += smoothMove.x * (MouseSensitivity.x + accelerationBonus);
        Pitch -= smoothMove.y * (MouseSensitivity.y + accelerationBonus);

        if (Yaw < -360.0)
            Yaw += 360f;
        if (Yaw > 360.0)
            Yaw -= 360f;

        Yaw = Mathf.Clamp(Yaw, RotationYawLimit.x, RotationYawLimit.y);

        if (Pitch < -360.0)
            Pitch += 360f;
        if (Pitch > 360.0)
            Pitch -= 360f;

        // Pitch is clamped between the negated x and y limits, so limits of (60, -60) allow -60 to
        // 60.
        Pitch = Mathf.Clamp(Pitch, -RotationPitchLimit.x, -RotationPitchLimit.y);
    }

}
