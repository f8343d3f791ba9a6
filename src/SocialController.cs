using UnityEngine;

/// <summary>
/// Reports achievements and leaderboard scores to the platform's social service and opens its
/// achievements screen; the player is signed in once on start.
/// </summary>
public class SocialController : MonoBehaviour
{
	void Start()
	{
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate(ok => Debug.Log("[Social] Authenticate: " + ok));
		}
	}

	public void ReportAchievementCompleted(string achievementId)
	{
		Social.ReportProgress(achievementId, 100.0, ok => Debug.Log("[Social] Achievement " + achievementId + " reported: " + ok));
	}

	public void ReportLeaderBoardScores(string leaderboardId, int score)
	{
		Social.ReportScore(score, leaderboardId, ok => Debug.Log("[Social] Score " + score + " to " + leaderboardId + " reported: " + ok));
	}

	public void ShowAchievementUI()
	{
		Social.ShowAchievementsUI();
	}
}
