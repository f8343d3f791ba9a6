// Stand-in for Unity's Social and UnityEngine.SocialPlatforms (UnityEngine): no game service; the local user is never signed in and every report answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
	}

	class LocalUser : ILocalUser
	{
		public bool authenticated => false;
		/// <summary>
		/// Answers false and stays signed out, unlike Unity's default local platform, which signs
		/// in and answers true.
		/// </summary>
		public void Authenticate(Action<bool> callback) { Debug.Log("Social.Authenticate: no game service, not signed in"); callback?.Invoke(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Debug.Log($"Social.ReportProgress {achievementID} {progress}: not signed in"); callback?.Invoke(false); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Debug.Log($"Social.ReportScore {board} {score}: not signed in"); callback?.Invoke(false); }
		public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI: not signed in");
	}
}
