// Stand-in for Unity's GUILayout (UnityEngine): immediate-mode GUI with no screen; a button answers true once on the OnGUI pass after the host presses it, areas are kept on a stack.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly float value;
		internal GUILayoutOption(float value) { this.value = value; }
	}

	public static class GUILayout
	{
		static readonly Stack<Rect> areas = new Stack<Rect>();
		internal static readonly HashSet<string> pressed = new HashSet<string>();
		public static GUILayoutOption Height(float height) => new GUILayoutOption(height);
		public static void BeginArea(Rect screenRect) => areas.Push(screenRect);
		public static void EndArea() => areas.Pop();
		public static bool Button(string text, params GUILayoutOption[] options) => pressed.Remove(text);
		public static void Label(string text, params GUILayoutOption[] options) { }
	}
}
