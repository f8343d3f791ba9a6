/*
 * Starts and stops a looping warning tween: Show sets the first UITweener in its children to loop
 * and plays it forward, End sets it to play once in reverse, and isShowing keeps repeated calls
 * from restarting either.
 */
using UnityEngine;

[RequireComponent(typeof(UITweener))]
public class WarningAnimation : MonoBehaviour
{
    private bool isShowing = false;
    private UITweener tweener;

    public UITweener Tweener
    {
        get
        {
            if (tweener == null)
            {
                tweener = GetComponentsInChildren<UITweener>(true)[0];
            }
            return tweener;
        }
    }

    public void Show()
    {
        if (!isShowing)
        {
            Tweener.style = UITweener.Style.Loop;
            Tweener.PlayForward();
            isShowing = true;
        }
    }

    public void End()
    {
        if (isShowing)
        {
            Tweener.style = UITweener.Style.Once;
            Tweener.PlayReverse();
            isShowing = false;
        }
    }
}
