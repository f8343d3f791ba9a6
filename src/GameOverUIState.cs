/*
 * Runs the end-of-game screen. begin updates sale counters, resets every grouped tweener, fills
 * the results and schedules the tweeners group by group on timers, and the toggles are ignored
 * while that sequence runs. When the last group ends, SequencedUITweenerFinished unlocks the
 * toggles, clears the panel delays and may show an ad and a sale window. The mission panel plays
 * first; the handler fired when it finishes sends it back and shows the mission details. end
 * cancels pending timers, and the buttons either continue to the map or restart.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameOverUIState : UIState
{
    public UIToggle MissionsToggle;
    private UITweener missionToggleTweener;

    public UIToggle InfoToggle;
    private UITweener infoToggleTweener;
    private List<vp_Timer.Handle> gameoverAnimationsTimer = new List<vp_Timer.Handle>();

    public GameObject ContinueButton;
    public GameObject TryAgainButton;

    public UITweener MissionUIPanelTweener;
    public UITweener ResultUIPanelTweener;
    public UITweener ButtonsTweener;
    /// <summary>
    /// True from begin until the timed sequence ends; it blocks the toggle handlers and enables the
    /// mission panel's finish handler.
    /// </summary>
    bool gameOverTweening = false;
    public List<UITweener> gameOverSequencedByGroupUITweeners;
    public GameOverResultData resultData;

    private MissionUIController missionUIController;

    protected override void Awake()
    {
        base.Awake();

        //Button
        UIEventListener.Get(ContinueButton).onClick = OnContinueButtonClick;
        UIEventListener.Get(TryAgainButton).onClick = OnTryAgainButtonClick;

        //Try tweeners
        UITweener[] tweeners = resultData.GetComponentsInChildren<UITweener>(true);
        gameOverSequencedByGroupUITweeners.AddRange(tweeners);
        // Includes inactive children and sorts by tweenGroup ascending, so tweeners of one group
        // sit next to each other, which GameOverAnimation relies on.
        gameOverSequencedByGroupUITweeners.Sort((x, y) => x.tweenGroup - y.tweenGroup);

        //Mission Result Switcher Events
        missionToggleTweener = MissionsToggle.GetComponent<UITweener>();
        infoToggleTweener = InfoToggle.GetComponent<UITweener>();
        EventDelegate.Set(MissionsToggle.onChange, OnMissionsToggleChange);
        EventDelegate.Set(InfoToggle.onChange, OnInfoToggleChange);

        //Mession ui controller
        missionUIController = MissionUIPanelTweener.GetComponentInChildren<MissionUIController>();
    }

    public override void begin()
    {
        base.begin();
        //Remote Control Open
        Reviews.Run();

        //Remove Sale Count
        if (SaleAddition.P90 == 0)
            SaleAddition.P90 = 1;
        if (SaleAddition.NewPack != -1)
            SaleAddition.NewPack++;
        else
            SaleAddition.NewPackTick++;
        if (SaleAddition.EpicPack != -1)
            SaleAddition.EpicPack++;

        // The daily map offers no retry.
        if (GameController.CurrentPlayingMap == GameMap.DailyMap)
        {
            TryAgainButton.SetActive(false);
        }
        else
        {
            TryAgainButton.SetActive(true);
        }

        //Status
        gameOverTweening = true;

        //Set Default Delay
        MissionUIPanelTweener.delay = 0.0f;
        ResultUIPanelTweener.delay = 5f;

        //Toggle init
        InfoToggle.value = true;
        MissionsToggle.value = false;

        //Reset all the animations
        foreach (UITweener ut in gameOverSequencedByGroupUITweeners)
        {
            ut.ResetToStart();
        }
        missionToggleTweener.ResetToStart();
        infoToggleTweener.ResetToStart();

        //Set the data
        SetResultData();

        //delegstes
        EventDelegate.Add(MissionUIPanelTweener.onFinished, OnMissionUIPanelTweenerFinished, true);

        //Init Animation
        GameOverAnimation();
    }

    public override void end()
    {
        base.end();

        // Cancels only timers still pending, so leaving early stops tweens and callbacks from
        // firing on a hidden screen.
        for (int i = gameoverAnimationsTimer.Count - 1; i >= 0; i--)
        {
            if (gameoverAnimationsTimer[i].Active)
            {
                gameoverAnimationsTimer[i].Cancel();
            }
        }
    }

    private void GameOverAnimation()
    {
        // Each group starts after the last tweener of the previous group ends. Example: g0 (delay
        // 0, duration 1), g0 (delay 0.5, duration 1), g1 (delay 0, duration 2). The first two
        // start at 0, the third at 0.5 + 1 = 1.5, and the finish callback runs at 1.5 + 0 + 2 =
        // 3.5. Starting currentTweenGroup at 0 adds no delay for group 0.
        int currentTweenGroup = 0;
        float needToDelay = 0.0f;
        int L = gameOverSequencedByGroupUITweeners.Count;
        gameoverAnimationsTimer.Clear();
        for (int i = 0; i < L; i++)
        {
            if (currentTweenGroup != gameOverSequencedByGroupUITweeners[i].tweenGroup)
            {
                currentTweenGroup = gameOverSequencedByGroupUITweeners[i].tweenGroup;
                if (i > 0) needToDelay += gameOverSequencedByGroupUITweeners[i - 1].delay + gameOverSequencedByGroupUITweeners[i - 1].duration;
            }
            vp_Timer.Handle handle = new vp_Timer.Handle();
            vp_Timer.In(needToDelay, gameOverSequencedByGroupUITweeners[i].PlayForward, handle);
            gameoverAnimationsTimer.Add(handle);
        }
        vp_Timer.Handle handle2 = new vp_Timer.Handle();
        needToDelay += gameOverSequencedByGroupUITweeners[L - 1].delay + gameOverSequencedByGroupUITweeners[L - 1].duration;
        vp_Timer.In(needToDelay, SequencedUITweenerFinished, handle2);
        gameoverAnimationsTimer.Add(handle2);
    }

    protected override void BeginAnimation()
    {
        UIPanelSwitcher.AlphaShow(_gameObject, 0.0f, null);
    }

    protected override void EndAnimation()
    {
        UIPanelSwitcher.AlphaHide(_gameObject, null);
    }

    private void OnMissionsToggleChange()
    {
        // A panel plays forward when its toggle turns on and in reverse when it turns off, and the
        // toggle's own tween runs the opposite way.
        if (!gameOverTweening && isActived)
        {
            MissionUIPanelTweener.Play(MissionsToggle.value);
            missionToggleTweener.Play(!MissionsToggle.value);
        }
    }

    private void OnInfoToggleChange()
    {
        if (!gameOverTweening && isActived)
        {
            ResultUIPanelTweener.Play(InfoToggle.value);
            infoToggleTweener.Play(!InfoToggle.value);
        }
    }

    void OnContinueButtonClick(GameObject g)
    {
        // Clears the missions tracked for this run, switches to the map state and loads the empty
        // scene asynchronously.
        MissionManager.ResetInOneGameMission(GameController.CurrentPlayingMap);
        _machine.changeState<MapUIState>(true);
        Application.LoadLevelAsync(GameScene.EmptyScene.ToString());
    }
    void OnTryAgainButtonClick(GameObject g)
    {
        GamingManager.Restart();
        _machine.changeState<GamingUIState>(true);
    }

    private void SetResultData()
    {
        int coinsAwards = GamingManager.CoinsAward;
        int expAwards = GamingManager.ExpAward;
        resultData.SetResult(GamingManager.KilledZombiesCount, GamingManager.SavedSurvivorsCount, GamingManager.SavedFriendsCount, expAwards, coinsAwards, GamingManager.Score);
    }

    private void PopUpAd()
    {
        // The interstitial is skipped when the player has removed ads.
        if (!GameController.RemoveAds)
        {
            ChartboostManager.Instance.ShowInterstitial(false);
        }
    }

    private void SequencedUITweenerFinished()
    {
        gameOverTweening = false;
        MissionUIPanelTweener.delay = 0;
        ResultUIPanelTweener.delay = 0;
        PopUpAd();

        //"New Pack" and "Epic Pack" windows
        if (SaleAddition.CanNewPack || SaleAddition.CanEpicPack)
            UIController.Instance.ShowSaleUI();
    }

    void OnMissionUIPanelTweenerFinished()
    {
        // Acts only on a forward finish during the timed sequence: the panel is sent back with a 5
        // second delay, and the mission controller, if present, shows its content.
        if (gameOverTweening && MissionUIPanelTweener.direction == AnimationOrTween.Direction.Forward)
        {
            MissionUIPanelTweener.PlayReverse();
            MissionUIPanelTweener.delay = 5.0f;
            MissionUIPanelTweener.ResetToBeginning();
            if (missionUIController != null)
            {
                missionUIController.Show();
            }
        }
    }
}
