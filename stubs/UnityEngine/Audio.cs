// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): no sound; sources record what plays and for how long (real time).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool mute, loop, playOnAwake = true;
		bool playing, paused;
		float endAt, left, oneShotEnd = float.NegativeInfinity;
		static float Now => Time.realtimeSinceStartup;
		float Span(AudioClip c) => loop || c == null || c.length <= 0f ? float.PositiveInfinity : c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
		/// <summary>
		/// isPlaying here follows Time.realtimeSinceStartup as Host.Step advances it, not the
		/// playback that Unity tracks in its audio engine.
		/// </summary>
		public bool isPlaying => clip != null && playing && !paused && Now < endAt || Now < oneShotEnd;
		public void Play() { if (paused) { endAt = Now + left; paused = false; } else endAt = Now + Span(clip); playing = clip != null; }
		public void Pause() { if (playing && !paused) { left = endAt - Now; paused = true; } }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) oneShotEnd = Mathf.Max(oneShotEnd, Now + (clip.length > 0f ? clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : 0f)); }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
	}
}
