// Stand-in for Unity's PlayerPrefs (UnityEngine): preferences kept in a line file (type, key, value) under persistentDataPath, written on each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unesc(string s) => System.Text.RegularExpressions.Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value);

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == File) return values;
				values = new Dictionary<string, object>();
				loadedFrom = File;
				if (System.IO.File.Exists(loadedFrom))
					foreach (var p in System.IO.File.ReadAllLines(loadedFrom).Select(l => l.Split('\t')).Where(p => p.Length == 3))
						values[Unesc(p[1])] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
				return values;
			}
		}
		static void Set(string key, object value)
		{
			Values[key] = value;
			// Rewrites the whole file on every set, whereas Unity keeps changes in memory until
			// Save is called or the application quits.
			System.IO.File.WriteAllLines(File, Values.Select(p => (p.Value is int ? "i" : "f") + "\t" + Esc(p.Key) + "\t" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}
		internal static void Forget() => values = null;

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, value);
	}
}
