/*
 * Drives the game-over screen. Show fills the result data, fades the panel in and starts a chain
 * of result tweens played group by group in ascending tweenGroup order. Awake gathers the
 * tweeners, sorts their distinct groups and hooks one tweener per group to
 * PlayNextSequencedUITweener. While gameOverTweening is true, toggle changes don't drive the
 * panels and the mission panel reverses itself after showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameOverUIManager : MonoBehaviour
{
    public UIToggle MissionsToggle;
    private UITweener missionToggleTweener;
    public UIToggle InfoToggle;
    private UITweener infoToggleTweener;

    public GameObject ContinueButton;
    public GameObject TryAgainButton;
    public UITweener MissionUIPanelTweener;
    public UITweener ResultUIPanelTweener;

    public GameObject GameOverUIPanel;
    public UITweener ButtonsTweener;

    public GameObject GameUIPanel;

    private GameObject playerInfoPanel;

    /// <summary>
    /// True from Show until the chain ends or a revive; it blocks toggle-driven panel tweens and
    /// gates the chain and the mission-panel auto-reverse.
    /// </summary>
    private bool gameOverTweening = false;

    /// <summary>
    /// Distinct tweenGroup values, sorted ascending in Awake; currentSequenceGroupsIndex points at
    /// the next one to play.
    /// </summary>
    private List<int> sequenceGroups = new List<int>();
    public List<UITweener> gameOverSequencedByGroupUITweeners;
    private int currentSequenceGroupsIndex;
    private int sequenceGroupsCount;

    public GameOverResultData resultData;
    public UnityEngine.GameObject ReviveNowButton;
    private UILabel revivieNowLabel;
    private UITweener reviveNowTweener;

    void Awake()
    {
        EventDelegate.Add(MissionsToggle.onChange, OnMissionsToggleChange);
        EventDelegate.Add(InfoToggle.onChange, OnInfoToggleChange);

        EventDelegate.Add(MissionUIPanelTweener.onFinished, OnMissionUIPanelTweenerFinished);

        UIEventListener.Get(ContinueButton).onClick = OnContinueButtonClick;
        UIEventListener.Get(TryAgainButton).onClick = OnTryAgainButtonClick;
        UIEventListener.Get(ReviveNowButton).onClick = OnReviveNowButtonClick;

        GameObject o;
        // Spawns the PlayerInfo prefab from Resources as a child of the game-over panel, resetting
        // scale and rotation to fit the panel.
        o = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/PlayerInfo")) as UnityEngine.GameObject;
        if (o != null)
        {
            o.transform.parent = GameOverUIPanel.transform;
            o.transform.localScale = UnityEngine.Vector3.one;
            o.transform.localRotation = UnityEngine.Quaternion.identity;
        }

        // Inspector tweeners plus every tweener under resultData, inactive ones included, form the
        // sequence.
        gameOverSequencedByGroupUITweeners.AddRange(resultData.GetComponentsInChildren<UITweener>(true));

        gameOverSequencedByGroupUITweeners.ForEach(tweener =>
        {
            if (!sequenceGroups.Contains(tweener.tweenGroup))
                sequenceGroups.Add(tweener.tweenGroup);
        });

        sequenceGroups.Sort();

        foreach (var tweenIndex in sequenceGroups)
        {
            // Only the first tweener found in each group is hooked, so the chain advances when
            // that tweener finishes, not when the whole group does.
            var tweener = gameOverSequencedByGroupUITweeners.Find(aTweener => aTweener.tweenGroup == tweenIndex);

            EventDelegate.Add(tweener.onFinished, PlayNextSequencedUITweener);
        }
        sequenceGroupsCount = sequenceGroups.Count;

        missionToggleTweener = MissionsToggle.GetComponent<UITweener>();
        infoToggleTweener = InfoToggle.GetComponent<UITweener>();
    }

    // Use this for initialization
    void Start()
    {
        if (GameController.CurrentPlayingMap == GameMap.DailyMap)
        {
            TryAgainButton.SetActive(false);
        }

        UIPanel panel = GameUIPanel.GetComponent<UIPanel>();
        panel.Refresh();
    }

    void OnMissionsToggleChange()
    {
        // Show sets the toggles while gameOverTweening is true, so this guard keeps those changes
        // from playing the panel tweens.
        if (!gameOverTweening)
        {
            MissionUIPanelTweener.Play(MissionsToggle.value);
            missionToggleTweener.Play(!MissionsToggle.value);
        }
    }

    void OnInfoToggleChange()
    {
        if (!gameOverTweening)
        {
            ResultUIPanelTweener.Play(InfoToggle.value);
            infoToggleTweener.Play(!InfoToggle.value);
        }
    }

    void OnContinueButtonClick(UnityEngine.GameObject g)
    {

        MissionManager.ResetInOneGameMission(GameController.CurrentPlayingMap);
        LoadingManager.LoadLevel(GameScene.EmptyScene.ToString (), false, null, null, null);

    }

    void OnTryAgainButtonClick(UnityEngine.GameObject g)
    {
        UIPanelSwitcher.AlphaSwitch(GameOverUIPanel, GameUIPanel, null);
        GamingManager.Restart();
    }

    void OnReviveNowButtonClick(UnityEngine.GameObject g)
    {
if(GameController.GamingItems==null)return;
        // Reviving consumes one Xhp07 item; if Use returns false nothing happens and the game-over
        // screen stays.
        var data = GameController.GamingItems["Xhp07"];

        if (data.Use())
        {
            revivieNowLabel.text = string.Format("{0} X{1}", Localization.Get(data.ID), data.ItemsStock);

            UIPanelSwitcher.AlphaSwitch(GameOverUIPanel, GameUIPanel, null);
            // Clearing the flag stops the pending chain and the mission-panel auto-reverse from
            // going on.
            gameOverTweening = false;
            
            GamingManager.Revive();

        }
    }

    public void Show(float delay = 0f)
    {
        if (reviveNowTweener == null)
        {
            reviveNowTweener = ReviveNowButton.GetComponent<UITweener>();
            revivieNowLabel = ReviveNowButton.GetComponent<UILabel>();
        }
        revivieNowLabel.text = string.Format("{0} X{1}", Localization.Get(GameController.GamingItems["Xhp07"].ID), GameController.GamingItems["Xhp07"].ItemsStock);

        // Set before the active check, so a repeated call while the panel is shown still blocks
        // toggle tweens.
        gameOverTweening = true;

        if (GameOverUIPanel.activeInHierarchy)
            return;

        currentSequenceGroupsIndex = 0;

        UIPanelSwitcher.AlphaShow(GameOverUIPanel, 0, null);

        // The mission panel waits for the revive button tween plus the caller's delay; the result
        // panel waits 5 seconds.
        MissionUIPanelTweener.delay = reviveNowTweener.duration + delay;
        ResultUIPanelTweener.delay = 5;
        InfoToggle.value = true;
        MissionsToggle.value = false;

        foreach (var tweener in gameOverSequencedByGroupUITweeners)
        {
            // Group 0 tweeners keep their state; every other group is rewound so the chain replays
            // from its start.
            if (tweener.tweenGroup != 0)
                tweener.ResetToStart();
        }
        missionToggleTweener.ResetToStart();
        infoToggleTweener.ResetToStart();

        SetResultData();


        reviveNowTweener.delay = delay;
        reviveNowTweener.ResetToBeginning();
        reviveNowTweener.Play(true);

        PlayNextSequencedUITweener();
    }

    void SetResultData()
    {
        int awardCoins = GamingManager.CoinsAward;
        int awardExp = GamingManager.ExpAward;

        resultData.SetResult(
            GamingManager.KilledZombiesCount,
            GamingManager.SavedSurvivorsCount,
            GamingManager.SavedFriendsCount,
            awardExp,
            awardCoins,
            GamingManager.Score);
    }

    void PlayNextSequencedUITweener()
    {
        if (gameOverTweening)
        {
            // Advances only on the first call or when the finishing tweener belongs to the
            // previous group. With groups {1,2}: index 0 plays group 1; its hooked tween ends,
            // matches group 1, plays group 2; that ends, index 2 equals the count, so the chain
            // finishes.
            if (currentSequenceGroupsIndex == 0 || (currentSequenceGroupsIndex > 0 && UITweener.current != null && UITweener.current.tweenGroup == sequenceGroups[currentSequenceGroupsIndex - 1]))
            {

                if (currentSequenceGroupsIndex >= sequenceGroupsCount)
                {
                    SequencedUITweenerFinished();
                    return;
                }

                int group = sequenceGroups[currentSequenceGroupsIndex];

                gameOverSequencedByGroupUITweeners.FindAll(tweener => tweener.tweenGroup == group).ForEach(tweener => tweener.PlayForward());

                currentSequenceGroupsIndex++;
            }
        }
    }

    void SequencedUITweenerFinished()
    {
        // Toggles drive the panels again, and panel tweens play without the startup delays.
        gameOverTweening = false;
        MissionUIPanelTweener.delay = 0;
        ResultUIPanelTweener.delay = 0;
    }



    /// <summary>
    /// While the chain runs, a forward finish of the mission panel tween sets it to play back with
    /// a 5 second delay, so the panel shows and then hides on its own.
    /// </summary>
    void OnMissionUIPanelTweenerFinished()
    {
        if (gameOverTweening)
            if (MissionUIPanelTweener.direction == AnimationOrTween.Direction.Forward)
            {
                MissionUIPanelTweener.PlayReverse();
                MissionUIPanelTweener.delay = 5.0f;
                MissionUIPanelTweener.ResetToBeginning();
            }
    }

    public void HideGamingUI()
    {
        UIPanelSwitcher.AlphaHide(GameUIPanel, null);
    }

    public void ShowGamingUI()
    {
        UIPanelSwitcher.AlphaShow(GameUIPanel, 0, null);
    }
}
