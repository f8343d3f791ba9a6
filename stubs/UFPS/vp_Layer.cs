// Stand-in for UFPS's vp_Layer: puts an object (and optionally its children) on a layer.
using UnityEngine;

public static class vp_Layer
{
	public static void Set(GameObject obj, int layer, bool recursive)
	{
		obj.layer = layer;
		if (recursive)
			foreach (Transform child in obj.transform)
				Set(child.gameObject, layer, true);
	}
}
