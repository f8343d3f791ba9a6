// Stand-in for Unity's Debug (UnityEngine): messages printed to the console and kept in Host.Logs.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string text) { Host.Logs.Add(text); Console.WriteLine(text); }
		static string Text(object m) => m?.ToString() ?? "Null";
		public static void Log(object message, Object context = null) => Write(Text(message));
		public static void LogWarning(object message, Object context = null) => Write("Warning: " + Text(message));
		public static void LogError(object message, Object context = null) => Write("Error: " + Text(message));
		public static void LogException(Exception exception, Object context = null) => Write("Exception: " + exception);
	}
}
