/*
 * Runs a slow-motion shot toward a hit point. Bullet or explosion messages from the player's event
 * handler freeze the player, hide the UI, set Time.timeScale to a thousandth and activate this
 * object. LateUpdate, timed in real time, then moves the camera toward the target and calls
 * OnComplete, which restores time scale and the player. GamingManager restart and revive callbacks
 * undo an unfinished shot.
 */
using UnityEngine;



public class BulletEffectCamera : MonoBehaviour
{
    protected vp_FPPlayerEventHandler m_Player = null;
    protected GameObject m_GameObject;
    protected Transform m_Transform;
    protected float startTime;
    protected FPSCamera fpsCamera;

    protected GameObject bulletObject;
    public readonly float TimeScale = 0.001f;
    public readonly float CameraMoveDuration = 2;
    protected Vector3 targetPosition = Vector3.zero;

    private vp_Timer.Handle handler = new vp_Timer.Handle();

    protected virtual void Awake()
    {
        m_GameObject = gameObject;
        m_Transform = transform;

        // Expects the bullet visual as the first child and FPSCamera on the parent; the object
        // stays inactive until a message arrives.
        bulletObject = m_Transform.GetChild(0).gameObject;
        m_Player = (vp_FPPlayerEventHandler)m_Transform.root.GetComponentInChildren(typeof(vp_FPPlayerEventHandler));
        fpsCamera = m_Transform.parent.GetComponent<FPSCamera>();
        m_GameObject.SetActive(false);
        m_Player.Register(this);
        GamingManager.RestartDelegate += Restart;
        GamingManager.ReviveDelegate += Restart;
    }

    protected virtual void OnMessage_BulletEffectToPosition(Vector3 toPosition)
    {
        // A new bullet shot is ignored while one is running.
        if (m_GameObject.activeInHierarchy) return;
        bulletObject.SetActive(true);
        m_Player.Attack.TryStop(true);
        m_Player.Freeze.TryStart(true);
        
        GamingManager.HideGamingUI();
        
        // The target is converted into this camera's local space and pulled back 4 units along
        // local z, so the camera stops in front of it; a point 10 ahead ends 6 ahead.
        toPosition = m_Transform.InverseTransformPoint(toPosition);
        toPosition -= new Vector3(0, 0, 4);

        Time.timeScale = TimeScale;
        startTime = Time.realtimeSinceStartup;
        targetPosition = toPosition;
        m_GameObject.SetActive(true);

        if (handler.Active)
        {
            handler.Cancel();
        }
    }

    protected virtual void OnMessage_ExplosionEffectToPosition(Vector3 toPosition)
    {
        // Unlike the bullet case, an explosion can replace a running shot once time scale is back
        // to 1.
        if (m_GameObject.activeInHierarchy && Time.timeScale != 1.0f) return;
        bulletObject.SetActive(false);
        m_Player.Attack.TryStop(true);
        m_Player.Freeze.TryStart(true);
        
        GamingManager.HideGamingUI();

        toPosition = m_Transform.InverseTransformPoint(toPosition);
        toPosition -= new Vector3(0, 0, 4);

        Time.timeScale = TimeScale;
        startTime = Time.realtimeSinceStartup;
        targetPosition = toPosition;
        m_GameObject.SetActive(true);
        if (handler.Active)
        {
            handler.Cancel();
        }
    }

    void LateUpdate()
    {
        // Real time is used because timeScale is 0.001. With a duration of 2, ratio reaches 1
        // after 1.8 s of movement. The camera then holds until ratio 1.8, about 3.24 s, and
        // completes.
        float ratio = (Time.realtimeSinceStartup - startTime) / (CameraMoveDuration - 0.2f);

        if (ratio <= 1)
        {
            m_Transform.localPosition = Vector3.Lerp(Vector3.zero, targetPosition, ratio);
            m_Transform.localRotation = Quaternion.identity;
        }
        else if(ratio >= 1.8f)
        {
            OnComplete();
        }
    }

    void OnComplete()
    {
        Time.timeScale = 1;

        bulletObject.SetActive(false);
                     
        // When the kill ended the game, the camera is left in place and active, with the player
        // still frozen.
        if (GamingManager.PlayerKillsGameOver) return; 
        m_Player.Freeze.TryStop(true);
        m_Transform.localPosition = Vector3.zero;
        m_Transform.localRotation = Quaternion.identity;

        GamingManager.ShowGamingUI();

        m_GameObject.SetActive(false);
    }

    void OnDestroy()
    {
        GamingManager.RestartDelegate -= Restart;
        GamingManager.ReviveDelegate -= Restart;
    }

    private void Restart()
    {
        if (m_GameObject.activeInHierarchy)
        {
            m_Player.Freeze.TryStop(true);
            m_Transform.localPosition = Vector3.zero;
            m_Transform.localRotation = Quaternion.identity;
            m_GameObject.SetActive(false);
        }
    }
}
