// Stand-in for Unity's PlayerPrefs (UnityEngine): preferences kept in a line file under persistentDataPath.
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
					foreach (var line in System.IO.File.ReadAllLines(loadedFrom))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						var v = Unesc(p[2]);
						values[Unesc(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}
		static void Set(string key, object value) { Values[key] = value; Save(); }
		internal static void Forget() => values = null;

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, value);
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(p =>
			(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Esc(p.Key) + "\t" + Esc(System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
	}
}
