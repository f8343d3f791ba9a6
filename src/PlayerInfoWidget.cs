/*
 * Displays the player's cash, diamonds, level and experience from GameController. Update polls
 * these values every frame. On a change, the cash and diamond setters play a sound and tween their
 * labels, and the experience setter animates the level bar. OnEnable writes the backing fields
 * directly so the first display snaps into place without sounds. RefreshExp animates level
 * progress one level at a time, calling itself after each step until the shown level equals the
 * player's level.
 */
using UnityEngine;

public class PlayerInfoWidget : MonoBehaviour {

    public GameObject Cash;
    public GameObject Diamond;
    public GameObject Exp;
    public GameObject ExpLabel;
    public UILabel LevelLabel;
    public AudioClip cashChangeAudio;
    public AudioClip diamondChangeAudio;
    uint currentCash;
    uint curenmtDiamond;
    uint currentExp;
    uint currentLevel;

    private uint CurrentCash
    {
        get { return currentCash; }
        set
        {
            if (currentCash != value) {
                currentCash = value;
                NGUITools.PlaySound(cashChangeAudio);
                Refresh(true);
            }
        }
    }

    private uint CurenmtDiamond
    {
        get { return curenmtDiamond; }
        set 
        {
            if (curenmtDiamond != value) {
                curenmtDiamond = value;
                NGUITools.PlaySound(diamondChangeAudio);
                Refresh(true);
            }
        }
    }

    private uint CurrentExp
    {
        get { return currentExp; }
        set
        {
            if (currentExp != value) {
                currentExp = value;
                RefreshExp(true);
            }
        }
    }

    private uint CurrentLevel
    {
        get { return currentLevel; }
        set
        {
            currentLevel = value;
            LevelLabel.text = currentLevel.ToString();
        }
    }

    void Awake()
    {
    }

    void OnEnable()
    {
        currentCash = GameController.PlayerCash;
        curenmtDiamond = GameController.PlayerDiamond;
        CurrentLevel = GameController.PlayerLevel;
        currentExp = GameController.PlayerExp;
        Refresh(false);
        RefreshExp(false);
    }

    void Refresh (bool tween) {
        // Passed as a long, so this picks TweenLong's speed overload: 10 units per second, capped
        // at 2 seconds, or an instant set when the speed is 0.
        long speed = tween ? 10 : 0;
        if (Cash.activeInHierarchy) 
            TweenLong.Begin(Cash, speed, CurrentCash);
        if (Diamond.activeInHierarchy) 
            TweenLong.Begin(Diamond, speed, CurenmtDiamond);
    }

    void RefreshExp(bool tween) {
        if (Exp.activeInHierarchy) {
            uint currentLevelMinExp = GameController.LevelExp(CurrentLevel);
            uint currentLevelMaxExp = GameController.LevelExp(CurrentLevel + 1);            
            float targetProgress = 0;
            uint targetExp = 0;
            if (CurrentLevel == GameController.PlayerLevel) {
                // Progress within the current level. With level thresholds 100 and 300 and 200
                // experience, (200-100)/(300-100) = 0.5 and the label reads "200/300".
                targetProgress = (float)(CurrentExp - currentLevelMinExp) / (float)(currentLevelMaxExp - currentLevelMinExp);
                targetExp = CurrentExp;
            }
            else if (CurrentLevel < GameController.PlayerLevel) {
                targetProgress = 1;
                targetExp = currentLevelMaxExp;
            }
            else {
                targetProgress = 0;
                targetExp = currentLevelMinExp;
            }
            float speed = tween ? 1 : 0;
            TweenProgress t = TweenProgress.Begin(Exp, speed, targetProgress);
            TweenLong.Begin(ExpLabel, speed, targetExp, "{0}/" + currentLevelMaxExp);
            // The shown level is behind the player's and the bar is heading to 1. So step up a
            // level, restart the bar at 0 and repeat. When tweening, this waits for the fill to
            // finish through a one-shot handler; otherwise it recurses at once.
            if (CurrentLevel < GameController.PlayerLevel) {
                if (tween) {
                    EventDelegate.Add(t.onFinished, () => {
                        CurrentLevel++;
                        t.value = 0;
                        RefreshExp(tween);
                    }, true);
                }
                else {
                    CurrentLevel++;
                    t.value = 0;
                    RefreshExp(tween);
                }
            }

            else if (CurrentLevel > GameController.PlayerLevel) {
                // The shown level is ahead of the player's. This mirrors the case above: drain the
                // bar to 0, then step down with the bar restarted full.
                if (tween) {
                    EventDelegate.Add(t.onFinished, () => {
                        CurrentLevel--;
                        t.value = 1;
                        RefreshExp(tween);
                    }, true);
                }
                else {
                    CurrentLevel--;
                    t.value = 1;
                    RefreshExp(tween);
                }
            }
            else {
                // The levels match, so drop any step handlers left on the shared TweenProgress;
                // otherwise a later finish would change the level again.
                t.onFinished.Clear();
            }
        }
    }

    void Update() {
        CurrentCash = GameController.PlayerCash;
        CurenmtDiamond = GameController.PlayerDiamond;
        CurrentExp = GameController.PlayerExp;
    }
	
    public void OnDiamondButtonClick()
    {
        UIController.Instance.StateMachine.changeState<IAPUIState>(false);
    }
}
