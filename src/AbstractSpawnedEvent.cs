/*
 * Base for spawned event objects with their own camera, holding the step and timing state that
 * subclasses advance each frame and a lazily cached transform.
 */
using UnityEngine;

public abstract class AbstractSpawnedEvent : MonoBehaviour
{
    public Transform EventCameraTransform;

    protected Vector3 cameraStartPosition;
 
    protected int stepIndex;
    
    protected float currentStartTime;

    protected Vector3 moveStartPosition;

    private Transform _Transform;

    protected Transform m_Transform
    {
        get
        {
            if (_Transform == null)
            {
                _Transform = base.transform;
            }
            return _Transform;
        }
    }

    protected virtual void Awake()
    {
        // The event camera must already be assigned here; SpawnedEvent fills it in before calling
        // this.
        cameraStartPosition = EventCameraTransform.localPosition;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {

    }
  
}
