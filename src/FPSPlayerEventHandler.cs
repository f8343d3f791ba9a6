using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's event hub. It also keeps the weapons of the round: the guns in
/// GameController.GunsUsing (weapon objects named by gun ID) fill slots 1 to 3, and items such as
/// "4GatlingGun" join the list while added. Only the current weapon is active and registered.
/// </summary>
public class FPSPlayerEventHandler : vp_FPPlayerEventHandler
{
	public vp_Attempt SetNextWeapon;
	public vp_Attempt<bool> InfinityCurrentWeaponAmmo;
	public vp_Attempt HaveMultiScopeMagnifications;
	public vp_Attempt NextScopeMagnification;
	public vp_Value<int> ScopeMagnification;
	public vp_Value<float> FPSCameraRenderingFieldOfView;
	public vp_Value<float> FPSCameraRenderingZoomDamping;
	public vp_Message<bool> SniperWeaponMove;
	public vp_Message<string> ShowGameMessage;
	public vp_Message RefreshWaring;
	public vp_Message<Vector3> BulletEffectToPosition;
	public vp_Message<Vector3> ExplosionEffectToPosition;

	public bool InfinityAmmo { get; private set; }

	private FPSWeaponShooter[] allWeapons;
	private List<FPSWeaponShooter> weapons = new List<FPSWeaponShooter>();
	private FPSWeaponShooter currentWeapon;

	protected virtual IEnumerator Start()
	{
		Register(this);
		FPSCamera fpsCamera = GetComponentInChildren<FPSCamera>(true);
		if (fpsCamera != null) Register(fpsCamera);
		allWeapons = GetComponentsInChildren<FPSWeaponShooter>(true);
		foreach (FPSWeaponShooter weapon in allWeapons)
		{
			weapon.gameObject.SetActive(false);
		}
		if (GameController.GunsUsing != null)
		{
			foreach (GunModelGaming gun in GameController.GunsUsing)
			{
				FPSWeaponShooter weapon = gun == null ? null : FindWeapon(gun.ID);
				if (weapon != null)
				{
					weapon.SetGun(gun);
					weapons.Add(weapon);
				}
			}
		}
		// The first switch waits for the end of the frame, so the HUD that a level load begins in this frame hears it.
		yield return new WaitForEndOfFrame();
		if (weapons.Count > 0)
		{
			SetWeapon.TryStart(1);
		}
	}

	protected virtual void Update()
	{
		// A switch is done within its frame; stopping it here tells listeners the new slot.
		if (SetWeapon.Active)
		{
			SetWeapon.TryStop();
		}
	}

	private FPSWeaponShooter FindWeapon(string weaponName)
	{
		foreach (FPSWeaponShooter weapon in allWeapons)
		{
			if (weapon.name == weaponName) return weapon;
		}
		return null;
	}

	protected virtual void OnStart_SetWeapon()
	{
		int slot = (int)SetWeapon.Argument;
		if (currentWeapon != null)
		{
			currentWeapon.Deactivate();
		}
		currentWeapon = weapons[slot - 1];
		currentWeapon.Activate();
	}

	protected virtual bool OnAttempt_SetNextWeapon()
	{
		if (weapons.Count == 0) return false;
		int next = (weapons.IndexOf(currentWeapon) + 1) % weapons.Count;
		return SetWeapon.TryStart(next + 1);
	}

	protected virtual bool OnAttempt_SetWeaponByName(string weaponName)
	{
		int index = weapons.FindIndex(w => w.name == weaponName);
		return index >= 0 && SetWeapon.TryStart(index + 1);
	}

	/// <summary>
	/// Arguments are the weapon's name and a count; a weapon already carried is not added twice.
	/// </summary>
	protected virtual bool OnAttempt_AddItem(object[] args)
	{
		FPSWeaponShooter weapon = FindWeapon((string)args[0]);
		if (weapon == null || weapons.Contains(weapon)) return false;
		weapons.Add(weapon);
		return true;
	}

	protected virtual bool OnAttempt_RemoveItem(object[] args)
	{
		FPSWeaponShooter weapon = FindWeapon((string)args[0]);
		if (weapon == null || !weapons.Remove(weapon)) return false;
		if (weapon == currentWeapon)
		{
			currentWeapon.Deactivate();
			currentWeapon = null;
		}
		return true;
	}

	protected virtual bool OnAttempt_InfinityCurrentWeaponAmmo(bool infinity)
	{
		InfinityAmmo = infinity;
		return true;
	}
}
