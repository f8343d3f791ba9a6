using UnityEngine;

/// <summary>
/// Extension for UICenterOnChild script that will center on the child closest to mDrag's center.
/// </summary>

public class SimpleCenterOnChild : MonoBehaviour {
    public SpringPanel.OnFinished onFinished;
    GameObject mCenteredObject;
    UIScrollView mDrag;
    public float springStrength = 8f;

    /// <summary>
    /// Currently selected object.
    /// </summary>

    public GameObject centeredObject {
        get {
            return mCenteredObject;
        }
    }

    /// <summary>
    /// Center the parent scrollview on enable.
    /// </summary>

    void OnEnable() {
        Recenter();
    }

    void OnDragFinished() {
        if (enabled)
            Recenter();
    }

    /// <summary>
    /// Recenter the draggable list on the center-most child.
    /// </summary>

    public void Recenter() {
        if (mDrag == null) {
            mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mDrag == null) {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            // These handlers replace any drag-finished callbacks already set on the scroll view
            // and its bars.
            mDrag.onDragFinished = OnDragFinished;
            if (mDrag.horizontalScrollBar != null)
                mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
            if (mDrag.verticalScrollBar != null)
                mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
        }
        
        if (mDrag.panel == null) return;

        // Calculate the panel's center in world coordinates
        var corners = mDrag.panel.worldCorners;
        var panelCenter = (corners[2] + corners[0]) * 0.5f;

        // Offset this value by the momentum
        Vector3 momentum = mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        // Momentum moves the target point, so a fast fling snaps to a child further along its
        // direction.
        Vector3 offset = panelCenter - momentum;
        // Momentum is cleared so the spring alone moves the panel afterwards.
        mDrag.currentMomentum = Vector3.zero;

        // Find the child closest to the panel's center
        float min = float.MaxValue;
        Transform closest = null;
        Transform myTrans = transform;

        for (int i = 0, imax = myTrans.childCount; i < imax; ++i) {
            Transform ts = myTrans.GetChild(i);
            // Inactive children are never chosen; with none active, closest stays null and the
            // centered object is cleared.
            if (!ts.gameObject.activeSelf) continue;
            float sqrDist = Vector3.SqrMagnitude(ts.position - offset);
            if (sqrDist < min) {
                min = sqrDist;
                closest = ts;
            }
        }

        // Center on the child
        CenterOn(closest, panelCenter);
    }

    void CenterOn(Transform target, Vector3 panelCenter) {
        if (target != null && mDrag != null && mDrag.panel != null) {
            Transform panelTrans = mDrag.panel.cachedTransform;
            mCenteredObject = target.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 localOffset = cp - cc;
            
            // Offset shouldn't occur if blocked
            if (!mDrag.canMoveHorizontally) localOffset.x = 0f;
            if (!mDrag.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;

            // Spring the panel to this calculated position
            SpringPanel.Begin(mDrag.panel.cachedGameObject,
                panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        } else mCenteredObject = null;
    }

    /// <summary>
    /// Center the panel on the specified target.
    /// </summary>

    public void CenterOn(Transform target) {
        // Does nothing until Recenter has found the scroll view.
        if (mDrag != null && mDrag.panel != null) {
            Vector3[] corners = mDrag.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
            CenterOn(target, panelCenter);
        }
    }
}
