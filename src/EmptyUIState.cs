/*
 * A UI state whose Start and show/hide animation overrides all do nothing.
 */
using UnityEngine;

public class EmptyUIState : UIState
{
    protected override void Start()
    {

    }

    protected override void BeginAnimation()
    {
    }

    protected override void EndAnimation()
    {
    }
}
