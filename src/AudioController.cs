using UnityEngine;

/// <summary>
/// Background music on one looping source kept across scenes, and the saved mute setting that
/// silences it and NGUI's sounds.
/// </summary>
public static class AudioController
{
	static AudioSource bgm;

	public static bool Mute
	{
		get { return xDataPrefs.Get<bool>("Mute", false); }
		set
		{
			xDataPrefs.Set("Mute", value);
			xDataPrefs.Save();
			Apply(value);
		}
	}

	public static void PlayBGM(AudioClip clip)
	{
		if (bgm == null) {
			GameObject go = new GameObject("AudioController");
			Object.DontDestroyOnLoad(go);
			bgm = go.AddComponent<AudioSource>();
			bgm.loop = true;
		}
		Apply(Mute);
		if (bgm.clip == clip && bgm.isPlaying) return;
		bgm.clip = clip;
		bgm.Play();
	}

	static void Apply(bool mute)
	{
		NGUITools.soundVolume = mute ? 0f : 1f;
		if (bgm != null) bgm.mute = mute;
	}
}
