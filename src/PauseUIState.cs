/*
 * Pause menu: begin pauses vp time and, unless ads are removed, shows a Chartboost interstitial;
 * end unpauses. Resume returns to the previous state, restart re-enters the HUD and restarts the
 * game, and the main menu button resets the current map's in-game missions before loading the
 * empty scene.
 */
using UnityEngine;

public class PauseUIState : UIState
{
    public GameObject menuButton;
    public GameObject restartButton;
    public GameObject resumeButton;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(menuButton).onClick = OnMainMenuButtonClick;
        UIEventListener.Get(restartButton).onClick = OnRestartButtonClick;
        UIEventListener.Get(resumeButton).onClick = OnResumeButtonClick;
    }

    public override void begin()
    {
        base.begin();
        vp_TimeUtility.Paused = true;
        if (!GameController.RemoveAds)
        {
            ChartboostManager.Instance.ShowInterstitial(false);
        }
    }

    public override void end()
    {
        base.end();
        vp_TimeUtility.Paused = false;
    }

    protected override void EndAnimation()
    {
        UIPanelSwitcher.AlphaHide(_gameObject);
    }

    public void OnMainMenuButtonClick(GameObject o)
    {
        MissionManager.ResetInOneGameMission(GameController.CurrentPlayingMap);

        // The state change happens before the asynchronous scene load, so this state's end
        // unpauses time as the scene starts loading.
        _machine.changeState<MapUIState>(true);
        Application.LoadLevelAsync(GameScene.EmptyScene.ToString());
    }

    public void OnRestartButtonClick(GameObject o)
    {
        // Entering GamingUIState ends this state first, so time is unpaused before
        // GamingManager.Restart runs.
        _machine.changeState<GamingUIState>(true);
        GamingManager.Restart();
    }

    public void OnResumeButtonClick(GameObject o)
    {
        _machine.changeToPreviousState();
    }
}
