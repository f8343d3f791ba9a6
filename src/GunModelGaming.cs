/*
 * Runtime gun data that adds reload duration, maximum ammo and two scope names to the
 * TulletModelGaming fields, all as plain get/set properties.
 */
using UnityEngine;

public class GunModelGaming : TulletModelGaming
{
	float currentReloadDuration;
	int currentMaxAmmo;
	string scope1;
	string scope2;

    public GunModelGaming()
	{

	}

	/// <summary>
	/// Copies every field from a GunModel; the base constructor called here leaves the shared
	/// fields empty until these assignments fill them.
	/// </summary>
	public GunModelGaming (GunModel gun) :base()
	{
		this.ID = gun.ID;
		this.Name = gun.Name;
		this.CurrentDamage = gun.CurrentDamage;
		this.CurrentMaxAmmo = gun.CurrentMaxAmmo;
		this.CurrentReloadDuration = gun.CurrentReloadDuration;
		this.FrequencyPerMin = gun.FrequencyPerMin;
		this.Range = gun.Range;
		this.Scope1 = gun.Scope1;
		this.Scope2 = gun.Scope2;
	}

	public float CurrentReloadDuration {
		get {
			return currentReloadDuration;
		}
		set {
			currentReloadDuration = value;
		}
	}

	public int CurrentMaxAmmo {
		get {
			return currentMaxAmmo;
		}
		set {
			currentMaxAmmo = value;
		}
	}
	
	public string Scope1 {
		get {
			return scope1;
		}
		set {
			scope1 = value;
		}
	}

	public string Scope2 {
		get {
			return scope2;
		}
		set {
			scope2 = value;
		}
	}
}
