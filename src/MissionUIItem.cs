/*
 * One mission row. Refresh renders its model's description, progress, reward and reward icon. A
 * skip goes from the button to a confirmation dialog showing the skip price, then to the OnSkip
 * callback set by the owner. A completion plays the tweeners under CompleteGameObject and reports
 * through OnCompleteMission when the first of them finishes. The out and in animations are the
 * same tweener played forward and in reverse.
 */
using System;
using UnityEngine;

public class MissionUIItem : MonoBehaviour {
    public UILabel DescriptionLabel;
    public UISprite IconSprite;
    private MissionModel model;
    public Action<MissionModel, MissionUIItem> OnSkip;
    public Action<MissionModel, MissionUIItem> OnCompleteMission;
    public UITweener tweener;
    public GameObject SkipButton;
    public GameObject CompleteGameObject;
    private UITweener[] completeTweener;
    public UILabel RewardLabel;
    public UIWidget coinsIcon;
    public UIWidget diamondsIcon;
    public UIWidget expIcon;

    public MissionModel Model
    {
        get { return model; }
        set
        {
            model = value;
        }
    }

    private void Awake() {
        UIEventListener.Get(SkipButton).onClick = OnSkipButtonClicked; 
        // Includes inactive children, since CompleteGameObject stays hidden until a completion
        // animation plays. Only the first tweener's finish raises the completion callback.
        completeTweener = CompleteGameObject.GetComponentsInChildren<UITweener>(true);
        if (completeTweener.Length > 0) {
            EventDelegate.Set(completeTweener[0].onFinished, OnCompleteAnimationFinished);
        }
    }

    public void Refresh()
    {
        String item = string.IsNullOrEmpty(Model.SpecifyName)? Model.SpecifyName : Localization.Get(Model.SpecifyName);
        // The localized description is a format string that takes progress as {0}, for example
        // "3/10", and the localized item name as {1}.
        DescriptionLabel.text = string.Format(Localization.Get(Model.Description), Model.Current + "/" + Model.CurrentTarget, item);
        SkipButton.SetActive(!Model.IsCompleted);
        CompleteGameObject.SetActive(false);
        RewardLabel.text = Model.CurrentReward.ToString();
        // Reward types other than these three leave the icons as they were.
        switch (Model.RewardType) {
            case MissionRewaryType.Coins:
                coinsIcon.cachedGameObject.SetActive(true);
                diamondsIcon.cachedGameObject.SetActive(false);
                expIcon.cachedGameObject.SetActive(false);
                break;
            case MissionRewaryType.Diamond:
                coinsIcon.cachedGameObject.SetActive(false);
                diamondsIcon.cachedGameObject.SetActive(true);
                expIcon.cachedGameObject.SetActive(false);
                break;
            case MissionRewaryType.Exp:
                coinsIcon.cachedGameObject.SetActive(false);
                diamondsIcon.cachedGameObject.SetActive(false);
                expIcon.cachedGameObject.SetActive(true);
                break;
        }
    }

    public void OnSkipButtonClicked(GameObject o)
    {
        UIMessage.ShowConform(string.Format(Localization.Get("lb-skipmissionsconfrom"), Model.CurrentSkipPrice), OnConformSkip, true);
    }

    private void OnConformSkip(UIMessage.ConformEnum result)
    {
        if(result == UIMessage.ConformEnum.Yes)
        {
            OnSkip(Model, this);
        }
    }

    public void PlayOutAnimation(Action onComplete) {
        PlayOutAnimation(onComplete, 0f);
    }

    public void PlayOutAnimation(Action onComplete, float delay)
    {
        tweener.delay = delay;
        if (onComplete != null)
        {
            // Added as one-shot, so each call's callback fires only once and callbacks do not pile
            // up on the shared tweener.
            EventDelegate.Add(tweener.onFinished, () => {
                if (onComplete != null)
                {
                    onComplete();
                }
            }, true);
        }
        tweener.PlayForward();
    }

    public void PlayInAnimation()
    {
        // Refreshes first so the row comes back showing its current model, then plays the out
        // tween in reverse with no delay.
        Refresh();
        tweener.delay = 0f;
        tweener.PlayReverse();
    }

    public void PlayCompleteAnimation()
    {
        CompleteGameObject.SetActive(true);
        // Each tweener is rewound and forced to 0.6 seconds, so every completion animation starts
        // from the beginning.
        foreach (var t in completeTweener) {
            t.ResetToBeginning();
            t.duration = 0.6f;
            t.PlayForward();
        }
    }

    void OnCompleteAnimationFinished() {
        if (OnCompleteMission != null)
        {
            OnCompleteMission(Model, this);
        }
    }
}
