// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip (UnityEngine): states that play, advance with game time and stop at their end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float time, speed = 1f;
		public WrapMode wrapMode;
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public WrapMode wrapMode;
		AnimationClip clip_;
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get => clip_; set { clip_ = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public AnimationState this[string name] => states.Find(s => s.name == name);
		public IEnumerator GetEnumerator() => states.GetEnumerator();
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
		}
		public bool Play() => clip_ != null && Play(clip_.name);
		public bool Play(string animation)
		{
			var st = this[animation];
			if (st == null) return false;
			// Every other state is stopped. Unity's default Play stops only the states on the same
			// layer, and this stub has no layers.
			foreach (var s in states) if (s != st) s.enabled = false;
			st.enabled = true;
			if (st.time >= st.length && st.speed > 0f) st.time = 0f;
			return true;
		}

		void Update()
		{
			foreach (var s in states)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever) continue;
				if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
			}
		}
	}
}
