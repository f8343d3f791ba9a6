/*
 * An intro flyover that hides the player and the game UI, activates the camera anchor after one
 * second, and copies the anchor's pose to the intro camera each frame. When the anchor's
 * onComplete fires or the screen is touched, the object is disabled, which shows the UI and
 * reactivates the player.
 */
using UnityEngine;
using PathologicalGames;
using PelvaRia;

public class StartEvent : MonoBehaviour
{
    public Transform StartEventCamera;
    public Transform StartEventCameraAnchor;

    void Start()
    {
        GamingManager.HideGamingUI();

        // Uses the first MoveThoughNodes under the anchor, inactive ones included, so its
        // completion ends the intro.
        StartEventCameraAnchor.GetComponentsInChildren<MoveThoughNodes>(true)[0].onComplete = OnComplete;

        vp_Timer.In(1.0f, delegate
        {
            // A touch within the first second has already ended the intro and disabled this object.
            if (gameObject.activeSelf)
                StartEventCameraAnchor.gameObject.SetActive(true);
        });
    }

    void OnEnable()
    {
        GamingManager.Player.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        GamingManager.Player.gameObject.SetActive(true);
    }

    protected virtual void FreezeAll(bool isFreeze)
    {
        GamingManager.FreezeAll(isFreeze);
    }

    void LateUpdate()
    {
        if(Input.touchCount >= 1)
        {
            StartEventCameraAnchor.gameObject.SetActive(false);
            OnComplete();
        }
        StartEventCamera.position = StartEventCameraAnchor.position;
        StartEventCamera.rotation = StartEventCameraAnchor.rotation;
    }

    void OnComplete()
    {
        gameObject.SetActive(false);
        GamingManager.ShowGamingUI();
    }
}
