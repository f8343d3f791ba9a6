// Stand-in for NGUI's UIRect: common base of widgets and panels (alpha, cached object and transform).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }
}
