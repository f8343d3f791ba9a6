// Stand-in for UFPS's vp_Utility: activation, NaN-safe vectors and instantiation helpers.
using UnityEngine;

public static class vp_Utility
{
	public static bool IsActive(GameObject obj)
	{
		return obj.activeSelf;
	}

	public static void Activate(GameObject obj, bool activate = true)
	{
		obj.SetActive(activate);
	}

	public static Vector2 NaNSafeVector2(Vector2 vector)
	{
		return new Vector2(float.IsNaN(vector.x) ? 0 : vector.x, float.IsNaN(vector.y) ? 0 : vector.y);
	}

	/// <summary>
	/// This is always a plain Instantiate. UFPS routes it through its pool manager when one is
	/// active.
	/// </summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(original, position, rotation);
	}
}
