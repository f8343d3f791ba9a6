/*
 * An event scene spawned from the Humanoid pool. On enable it snaps its camera to the player's
 * view, plays its animation at a tenth of normal speed and freezes the game. LateUpdate then runs
 * a step sequence: the camera glides back to its recorded local position over one second, and
 * NextEvent fires after another second. Update despawns the object once the slowed animation plus
 * one second has passed, and disabling the object unfreezes the game.
 */
using PathologicalGames;
using UnityEngine;

public enum StarState
{
    Idle,
    Step1,
    Step2,
    Complete
}

public class SpawnedEvent : AbstractSpawnedEvent
{
    public Animation EventAnimation;

    protected float animationEndTime;
    
    protected override void Awake()
    {
        if (EventCameraTransform == null)
        {
            // Falls back to the first child camera, inactive ones included.
            Camera cam = GetComponentsInChildren<Camera>(true)[0];
            if (cam != null)
            {
                EventCameraTransform = cam.transform;
            }
        }
        base.Awake();
    }

   
    protected override void OnEnable()
    {
        animationEndTime = 0;
        base.OnEnable();

        MoveEventCamera();

        if (EventAnimation != null)
        {
            foreach (AnimationState item in EventAnimation)
            {
                item.normalizedTime = 0;
                item.speed = 0.1F;
            }

            PlayEventAnimation();
        }

        FreezeAll(true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        FreezeAll(false);
    }

    protected virtual void FreezeAll(bool isFreeze)
    {
        GamingManager.FreezeAll(isFreeze);
    }

    protected virtual void PlayEventAnimation()
    {
        EventAnimation.Play();
        // At speed 0.1 the clip takes ten times its length, so a 2 s clip ends 21 s after play,
        // counting the 1 s margin.
        animationEndTime = Time.time + EventAnimation.clip.length / 0.1f + 1.0f;
    }

    protected virtual void Update()
    {
        if (animationEndTime != 0 && Time.time > animationEndTime && PoolManager.Pools["Humanoid"].IsSpawned(m_Transform))
        {
            PoolManager.Pools["Humanoid"].Despawn(m_Transform);
        }
    }

    protected virtual void MoveEventCamera()
    {
        EventCameraTransform.position = GamingManager.PlayerFPSCamera.position;
        EventCameraTransform.eulerAngles = GamingManager.PlayerFPSCamera.eulerAngles;

        stepIndex = 0;
        currentStartTime = Time.time;

        moveStartPosition = EventCameraTransform.localPosition;
    }


    protected virtual void LateUpdate()
    {
        // Step 0 (Idle) only waits one second, Step1 moves the camera, and Step2 calls NextEvent
        // once as its second ends; each step advances when its ratio passes 1.
        if (stepIndex < (int)StarState.Complete)
        {
            float ratio = (Time.time - currentStartTime) / 1.0f;

            switch (stepIndex)
            {
            case (int)StarState.Step1:
                {
                    EventCameraTransform.localPosition = Vector3.Lerp(moveStartPosition, cameraStartPosition, (Time.time - currentStartTime) / 1);
                    break;
                }
            case (int)StarState.Step2:
                {
                    if (ratio > 1)
                    {
                        NextEvent();
                    }
                    break;
                }
            default:
                break;
            }


            if (ratio > 1)
            {
                stepIndex++;
                currentStartTime = Time.time;
            }
        }
    }


    protected virtual void NextEvent()
    {

    }

    protected virtual void PasuleEveryThing()
    {

    }
}
