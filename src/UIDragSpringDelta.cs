using UnityEngine;

/// <summary>
/// A drag area of the HUD: each NGUI drag delta goes to OnDragDelegate.
/// </summary>
public class UIDragSpringDelta : MonoBehaviour
{
	public System.Action<Vector2> OnDragDelegate;

	void OnDrag(Vector2 delta)
	{
		if (OnDragDelegate != null) OnDragDelegate(delta);
	}
}
