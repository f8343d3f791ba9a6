// Stand-in for NGUI's Localization: looks keys up in the loaded dictionary; a key with no entry comes back as itself.
using System.Collections.Generic;

public static class Localization
{
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

	public static string Get(string key)
	{
		string val;
		return key != null && dictionary.TryGetValue(key, out val) ? val : key;
	}
}
