/*
 * Starts a restore on click, showing progress only if it began.
 */
using UnityEngine;
using IAP;

public class IAPRestore : IAPRestoreBase
{
	protected override void Awake()
	{
		base.Awake();
	}

    void OnClick()
    {
        if (Restore())
        {
            UIMessage.ShowProgressing();
        }
    }
	
}
