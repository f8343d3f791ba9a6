// Stand-in for Unity's Animator and AnimatorStateInfo (UnityEngine): records parameters and the state set by Play.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		Dictionary<int, object> parameters = new Dictionary<int, object>();
		Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name ?? "") { crc ^= (byte)ch; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
			return (int)~crc;
		}
		T Get<T>(string name) => parameters.TryGetValue(StringToHash(name), out var v) && v is T t ? t : default;
		public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
		public bool GetBool(string name) => Get<bool>(name);
		public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
		/// <summary>
		/// The trigger stays set because no state machine consumes it. Unity resets a trigger once
		/// a transition uses it.
		/// </summary>
		public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => states[layer < 0 ? 0 : layer] = new AnimatorStateInfo { nameHash = StringToHash(stateName), normalizedTime = normalizedTime };
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => states.TryGetValue(layerIndex, out var s) ? s : default;
	}
}
