/*
 * Base for a restore control: Restore returns false, without calling IAPInitialize, until
 * IAPInitialize is ready.
 */
using UnityEngine;

namespace IAP
{
    public class IAPRestoreBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected bool Restore()
        {
            return IAPInitialize.IsReady && IAPInitialize.Restore();
        }
    }
}
