// Stand-in for UFPS's vp_TimeUtility: game time scale, pausing and fading the time scale.
using UnityEngine;

public static class vp_TimeUtility
{
	static bool s_Paused;
	static float s_ScaleBeforePause = 1;
	static float s_LastFade = -1;

	public static float TimeScale
	{
		get { return Time.timeScale; }
		set { Time.timeScale = Mathf.Max(0, value); }
	}

	public static bool Paused
	{
		get { return s_Paused && Time.timeScale == 0; }
		set
		{
			if (value == Paused)
				return;
			if (value)
			{
				s_ScaleBeforePause = Time.timeScale;
				Time.timeScale = 0;
			}
			else
				Time.timeScale = s_ScaleBeforePause > 0 ? s_ScaleBeforePause : 1;
			s_Paused = value;
		}
	}

	// Called once a frame: moves the time scale toward the target so that a full 0..1 change takes fadeSpeed seconds of real time.
	public static void FadeTimeScale(float targetTimeScale, float fadeSpeed)
	{
		float now = Time.realtimeSinceStartup;
		float dt = (s_LastFade < 0 || now < s_LastFade) ? 0 : Mathf.Min(now - s_LastFade, 0.1f);
		s_LastFade = now;
		TimeScale = fadeSpeed <= 0 ? targetTimeScale : Mathf.MoveTowards(TimeScale, targetTimeScale, dt / fadeSpeed);
	}
}
