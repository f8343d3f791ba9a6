using System;
using System.Collections.Generic;

public static class ListExtensions
{
	/// <summary>
	/// The items that match, in a random order.
	/// </summary>
	public static List<T> RandomList<T>(this List<T> list, Predicate<T> match)
	{
		var result = list.FindAll(match);
		for(int i = result.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			var t = result[i];
			result[i] = result[j];
			result[j] = t;
		}
		return result;
	}
}
