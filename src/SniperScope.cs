using System.Collections.Generic;

/// <summary>
/// The scope magnifications a weapon offers ("X1", "X4", ...) and the one in use.
/// </summary>
[System.Serializable]
public class SniperScope
{
	public List<string> EnabledScope = new List<string>();
	private int index;

	/// <summary>
	/// The number after the X, e.g. "X4" gives 4; 1 when there is no scope.
	/// </summary>
	public int Magnification
	{
		get { return EnabledScope.Count == 0 ? 1 : Parse(EnabledScope[index % EnabledScope.Count]); }
	}

	/// <summary>
	/// A weapon is a sniper weapon when one of its scopes magnifies.
	/// </summary>
	public bool IsSniper
	{
		get { return EnabledScope.Exists(s => Parse(s) > 1); }
	}

	public bool Next()
	{
		if (EnabledScope.Count < 2) return false;
		index = (index + 1) % EnabledScope.Count;
		return true;
	}

	private static int Parse(string scope)
	{
		int n;
		return int.TryParse(scope.TrimStart('X', 'x'), out n) && n > 0 ? n : 1;
	}
}
