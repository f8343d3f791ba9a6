// Stand-in for NGUI's UIScrollView: scrolls the content of its panel by moving the panel and shifting its clip offset the other way.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public float momentumAmount = 35f;
	public Vector3 currentMomentum;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	bool mDragged;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public Bounds bounds
	{
		get
		{
			Transform t = transform;
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f), max = -min;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				for (int i = 0; i < 4; ++i)
				{
					Vector3 c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, 0f);
					Vector3 p = t.InverseTransformPoint(w.transform.TransformPoint(new Vector3(c.x * w.width, c.y * w.height, 0f)));
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
			if (min.x > max.x) return new Bounds(Vector3.zero, Vector3.zero);
			min.z = max.z = 0f;
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		if (!updateScrollbars)
			MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
		else
		{
			if (horizontalScrollBar != null) horizontalScrollBar.value = x;
			if (verticalScrollBar != null) verticalScrollBar.value = y;
		}
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	public void UpdatePosition()
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
	}

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			currentMomentum = Vector3.zero;
			mDragged = false;
		}
		else if (mDragged && onDragFinished != null) onDragFinished();
	}

	void OnDrag(Vector2 delta)
	{
		// Moves by the raw screen delta, whereas NGUI's scroll view projects the touch onto the
		// panel's plane and moves by the world-space difference.
		Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
		MoveRelative(offset);
		// Momentum is only recorded here; nothing coasts or springs back after release, as NGUI's
		// scroll view does in LateUpdate.
		currentMomentum = Vector3.Lerp(currentMomentum, currentMomentum + offset * (0.01f * momentumAmount), 0.67f);
		mDragged = true;
	}
}
