using UnityEngine;

/// <summary>
/// Turns the HUD's buttons and camera drag into the player's events.
/// </summary>
public class MobileFPSInput : MonoBehaviour
{
	public int SkipWavesCount = 1;

	private FPSCamera fpsCamera;
	private Vector2 mouseMove;

	protected FPSPlayerEventHandler Player
	{
		get { return GamingManager.Player; }
	}

	protected FPSCamera Camera
	{
		get
		{
			if (fpsCamera == null && Player != null)
			{
				fpsCamera = Player.GetComponentInChildren<FPSCamera>(true);
			}
			return fpsCamera;
		}
	}

	/// <summary>
	/// Drag gathered since the last frame goes to the camera once, then the camera's move is
	/// cleared.
	/// </summary>
	void Update()
	{
		if (Camera == null) return;
		Camera.MouseMove = Player.Freeze.Active ? Vector2.zero : mouseMove;
		mouseMove = Vector2.zero;
	}

	public void Shoot(bool press)
	{
		if (Player == null) return;
		if (press)
		{
			Player.Attack.TryStart();
		}
		else
		{
			Player.Attack.TryStop();
		}
	}

	public void CameraMove(Vector2 delta)
	{
		mouseMove += delta;
	}

	public void ChangeToNextWeapon()
	{
		Player.SetNextWeapon.Try();
	}

	public void Reload()
	{
		Player.Reload.TryStart();
	}

	public void Zoom()
	{
		if (Player.Zoom.Active)
		{
			Player.Zoom.TryStop();
		}
		else
		{
			Player.Zoom.TryStart();
		}
	}

	public bool NextScopeMagnification()
	{
		return Player.NextScopeMagnification.Try();
	}

	public void SkipWaves()
	{
		GamingManager.DoSkipWaves(SkipWavesCount);
	}

	public void DoubleCoins()
	{
		GamingManager.isDoubleCoins = true;
	}
}
