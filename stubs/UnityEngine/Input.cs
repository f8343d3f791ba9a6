// Stand-in for Unity's Input and KeyCode (UnityEngine): keys pressed and touches set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static HashSet<KeyCode> released = new HashSet<KeyCode>();
		public static int touchCount { get; internal set; }
		public static bool GetKeyUp(KeyCode key) => released.Contains(key);
	}
}
