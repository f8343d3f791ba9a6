/*
 * Holds the result-screen counters as TweenLong count-ups: SetResult sets each tween's target and
 * updates player records, while the experience and coin rewards are only credited when their own
 * tweens finish.
 */
using UnityEngine;

public class GameOverResultData : MonoBehaviour
{
    public TweenLong KilledZombiesCount;
    public TweenLong SavedSurvivorsCount;
    public TweenLong SavedFriendsCount;
    public TweenLong ExpAward;
    public TweenLong CoinsAward;
    public TweenLong Score;

    void Awake()
    {
        // Rewards are credited from the tween's onFinished using its target value, so nothing is
        // granted until the count-up completes.
        EventDelegate.Add(ExpAward.onFinished, RealAwardExp);
        EventDelegate.Add(CoinsAward.onFinished, RealAwardCoins);
    }

    public void SetResult(int killedZombiesCount, int savedSurvivorsCount, int savedFriendsCount, int expAward, int coinsAward, int score)
    {
        KilledZombiesCount.to = killedZombiesCount;
        SavedSurvivorsCount.to = savedSurvivorsCount;
        SavedFriendsCount.to = savedFriendsCount;
        ExpAward.to = expAward;
        CoinsAward.to = coinsAward;
        Score.to = score;

        PlayerInfo.BestScores = score;

        PlayerInfo.ZombiesKilledInTotal += killedZombiesCount;
    }

    void RealAwardExp()
    {
        GameController.PlusPlayerExp((int)ExpAward.to);
    }

    void RealAwardCoins()
    {
        GameController.PlusOrMinusPlayerCash((int)CoinsAward.to);
    }
}
