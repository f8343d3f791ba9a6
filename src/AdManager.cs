using UnityEngine;

/// <summary>
/// The banner ad: each screen shows or hides it. No banner service is part of this build, so the
/// request is logged; the banner never shows once ads are removed.
/// </summary>
public class AdManager : MonoBehaviour
{
	public static AdManager instance;

	public bool IsShowing { get; private set; }

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	public void show()
	{
		if (GameController.RemoveAds) {
			hide();
			return;
		}
		if (!IsShowing) Debug.Log("[AdManager] Show banner.");
		IsShowing = true;
	}

	public void hide()
	{
		if (IsShowing) Debug.Log("[AdManager] Hide banner.");
		IsShowing = false;
	}
}
