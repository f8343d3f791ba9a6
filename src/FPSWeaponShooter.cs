/*
 * Each frame Update checks the player's Freeze, Reload and SetWeapon states, calls the inherited
 * Fire when Attack is active and the rate allows, and spends one ammo per call. Reload runs as a
 * timer in reloadHandle, which Deactivate can cancel. Zoom divides the saved field of view by the
 * scope magnification. The OnStart_, OnStop_, OnValue_ and OnAttempt_ members answer the player's
 * events of those names.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// A player weapon. While the player's Attack is active it fires its projectile from the camera's
/// aim, at ProjectileTapFiringRate for a new press and ProjectileFiringRate while held, and counts
/// the ammo. SetGun takes the stats of the equipped gun.
/// </summary>
public class FPSWeaponShooter : vp_Shooter
{
	public int MaxAmmo = 30;
	public float ReloadDuration = 2;
	public float Damage = 10;
	public float Range = 100;
	public float ProjectileTapFiringRate = 0.1f;

	protected GunModelGaming thisGun;
	protected SniperScope SniperScope = new SniperScope();

	private FPSPlayerEventHandler player;
	private int ammo;
	private bool wasAttacking;
	/// <summary>
	/// Starts at negative infinity so the first shot is never held back by the rate check.
	/// </summary>
	private float lastFireTime = float.NegativeInfinity;
	private float defaultFieldOfView;
	private vp_Timer.Handle reloadHandle = new vp_Timer.Handle();

	public FPSPlayerEventHandler Player
	{
		get
		{
			if (player == null)
			{
				player = GetComponentsInParent<FPSPlayerEventHandler>(true)[0];
			}
			return player;
		}
	}

	protected override void Start()
	{
		base.Start();
		FPSCamera fpsCamera = Player.GetComponentInChildren<FPSCamera>(true);
		// Shots aim from the camera when the player has one, and otherwise from the weapon's own
		// transform.
		m_OperatorTransform = fpsCamera != null ? fpsCamera.transform : m_Transform;
		ammo = MaxAmmo;
	}

	public virtual void SetGun(GunModelGaming gun)
	{
		thisGun = gun;
		Damage = gun.CurrentDamage;
		Range = gun.Range;
		MaxAmmo = gun.CurrentMaxAmmo;
		ReloadDuration = gun.CurrentReloadDuration;
		ammo = MaxAmmo;
		// Shots per minute become seconds between shots, e.g. 600 gives 0.1 s.
		ProjectileFiringRate = 60f / gun.FrequencyPerMin;
		// The tap rate is set equal to the held rate, so after SetGun a fresh press waits as long
		// as a held trigger.
		ProjectileTapFiringRate = ProjectileFiringRate;
		SniperScope.EnabledScope.Clear();
		if (!string.IsNullOrEmpty(gun.Scope1)) SniperScope.EnabledScope.Add(gun.Scope1);
		if (!string.IsNullOrEmpty(gun.Scope2)) SniperScope.EnabledScope.Add(gun.Scope2);
		if (SniperScope.EnabledScope.Count == 0) SniperScope.EnabledScope.Add("X1");
	}

	public override void Activate()
	{
		base.Activate();
		Player.SniperWeaponMove.Send(SniperScope.IsSniper);
	}

	public virtual void Deactivate()
	{
		Player.Zoom.TryStop();
		// Only the reload timer's callback stops Reload, so cancelling the timer without TryStop
		// would leave Reload active.
		if (reloadHandle.Active)
		{
			reloadHandle.Cancel();
			Player.Reload.TryStop();
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// An empty weapon reloads by itself; nothing fires while frozen, reloading or switching.
	/// </summary>
	protected virtual void Update()
	{
		bool ready = !Player.Freeze.Active && !Player.Reload.Active && !Player.SetWeapon.Active;
		if (ready && ammo <= 0 && !Player.InfinityAmmo)
		{
			Player.Reload.TryStart();
			ready = false;
		}
		bool attacking = ready && Player.Attack.Active;
		// A held trigger waits ProjectileFiringRate and a new press waits the tap rate; at a rate
		// of 0.1 after a shot at 1.0 s, the next shot fires once Time.time reaches 1.1.
		if (attacking && Time.time >= lastFireTime + (wasAttacking ? ProjectileFiringRate : ProjectileTapFiringRate))
		{
			lastFireTime = Time.time;
			Fire();
			if (!Player.InfinityAmmo) ammo--;
		}
		// Set after firing, so a frame blocked by freeze, reload or switching counts as released,
		// and the next shot then uses the tap rate.
		wasAttacking = attacking;
	}

	protected override void SpawnProjectiles()
	{
		for (int i = 0; i < ProjectileCount; i++)
		{
			Transform bullet = PoolManager.Pools["Projectile"].Spawn(ProjectilePrefab.transform, m_OperatorTransform.position, m_OperatorTransform.rotation);
			// Each projectile gets pitch and yaw jitter within plus or minus ProjectileSpread
			// degrees; a spread of 2 gives up to 2 degrees each way.
			bullet.Rotate(Random.Range(-ProjectileSpread, ProjectileSpread), Random.Range(-ProjectileSpread, ProjectileSpread), 0f);
			MobileHitscanBullet hitscan = bullet.GetComponent<MobileHitscanBullet>();
			if (hitscan != null)
			{
				hitscan.Damage = Damage;
				hitscan.Range = Range;
				hitscan.BulletEffect = SniperScope.IsSniper;
			}
		}
	}

	protected virtual void OnStart_Reload()
	{
		vp_Timer.In(ReloadDuration, () =>
		{
			ammo = MaxAmmo;
			Player.Reload.TryStop();
		}, reloadHandle);
	}

	protected virtual void OnStart_Zoom()
	{
		defaultFieldOfView = Player.FPSCameraRenderingFieldOfView.Get();
		ApplyZoom();
	}

	protected virtual void OnStop_Zoom()
	{
		SetFieldOfView(defaultFieldOfView);
	}

	private void ApplyZoom()
	{
		// For example, 60 degrees at magnification 4 becomes 15 degrees.
		SetFieldOfView(defaultFieldOfView / SniperScope.Magnification);
	}

	/// <summary>
	/// Setting the damping again restarts the camera's zoom toward the new field of view.
	/// </summary>
	private void SetFieldOfView(float fieldOfView)
	{
		Player.FPSCameraRenderingFieldOfView.Set(fieldOfView);
		Player.FPSCameraRenderingZoomDamping.Set(Player.FPSCameraRenderingZoomDamping.Get());
	}

	protected virtual int OnValue_CurrentWeaponAmmoCount
	{
		get { return ammo; }
	}

	protected virtual int OnValue_ScopeMagnification
	{
		get { return SniperScope.Magnification; }
	}

	protected virtual bool OnAttempt_HaveMultiScopeMagnifications()
	{
		return SniperScope.EnabledScope.Count > 1;
	}

	protected virtual bool OnAttempt_NextScopeMagnification()
	{
		// Returns false when the scope can't switch; otherwise a live zoom is reapplied at once,
		// and an idle one picks up the new magnification at its next start.
		if (!SniperScope.Next()) return false;
		if (Player.Zoom.Active) ApplyZoom();
		return true;
	}
}
