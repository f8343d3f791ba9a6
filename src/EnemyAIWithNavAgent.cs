/*
 * Drives one enemy that walks on the navmesh, using a state machine held in AIState. Update counts
 * down to RefreshTheTarget, which asks TargetPosition for a survivor, a building or a fallback
 * point and steers the agent there. When a target comes within AttackRange, timer-driven attack
 * chains deal damage every AttackFrequency seconds until the target dies or leaves. Damage, freeze
 * events and the win and entry calls force states that stop or resume the agent, and the AIState
 * setter turns each state change into agent and animator commands. The enemy lists itself in
 * shared GamingManager collections and counters and undoes this on disable.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class EnemyAIWithNavAgent : HumanoidEnemyDamageHandler,IEnemyAI,IBase
{
	private Animator animator;
	private NavMeshAgent agent;
	protected GameObject _gameObject;
	protected Transform _transform;
	protected Rigidbody _rigidbody;

	/// <summary>
	/// Seconds left until the next target refresh. It starts at 0, so the first Update refreshes at
	/// once.
	/// </summary>
	private float m_refreshTarget;
	protected ISurvivorAI currentSurvivorTarget;
	protected IBuilding currentBuildingTarget;
	/// <summary>
	/// Serializes PlayerCauseDamage, so the alive check, the damage and the kill report run as one
	/// step.
	/// </summary>
	private object lockObj = new object();

	/// <summary>
	/// Pending call to recoverSpeed, kept so that a new hit can cancel it and restart the recovery
	/// window.
	/// </summary>
	vp_Timer.Handle damageRecoverHandler = new vp_Timer.Handle();
	vp_Timer.Handle attackHandler = new vp_Timer.Handle();

	public float MoveSpeed = 4;
	public float DamageSpeedRecoveryDuration = 2;
	public float animationSpeed = 0.5f;
	public float SeekingRange = 10;
	public float Frequency = 0.5f;
	public float AttackRange = 1;
	public float AttackFrequency = 1;
	public float AttackDamage = 1;
	public int exp = 1;
	public int score = 1;
	public int coin = 1;
	public EnemyAIState currentAIState;
	public bool HeadShotAnimation;
	public float PlayWalkingAudioFrequence = 5;
	public AudioClip[] WalkingAudios;
	private float m_playWalkingAudio;
	/// <summary>
	/// Agent speed after the map multiplier from Awake; it is restored after damage, after freezing
	/// and on disable.
	/// </summary>
	private float m_moveSpeed;

	/// <summary>
	/// Fetches the NavMeshAgent on first use. If none exists, it logs an error and adds one, so
	/// callers always get an agent.
	/// </summary>
	protected NavMeshAgent Agent {
		get {
			if (agent == null) {
				agent = GetComponent<NavMeshAgent>();
			}
			
			if (agent == null) {
				Debug.LogError("Add agent on " + name);
				agent = _gameObject.AddComponent<NavMeshAgent>();
			}
			return agent;
		}
	}

	public Transform EnemyTransform {
		get {
			return _transform;
		}
	}

	public EnemyAIState AIState {
		get{
			return currentAIState;
		}
		// Once the state is Succeed, every later assignment is ignored. The switch runs on every
		// assignment, even to the same value, but only while the object is active and enabled;
		// otherwise only the field changes. The stopping states also reset the footstep countdown,
		// so steps wait a full period after the enemy moves again.
		private set {
			if (currentAIState != EnemyAIState.Succeed) {
				currentAIState = value;
				if ( _gameObject != null && enabled && _gameObject.activeInHierarchy) {
					switch (currentAIState) {
						case EnemyAIState.Succeed:
							Agent.Resume ();
							GamingManager.SucceededEnemies++;
							break;
						case EnemyAIState.Dead:
							Agent.Stop ();
							m_playWalkingAudio = PlayWalkingAudioFrequence;
							animator.SetTrigger ("Dying");
							break;
						case EnemyAIState.Damaged:
							Agent.Stop ();
							m_playWalkingAudio = PlayWalkingAudioFrequence;
							animator.SetTrigger ("Beaten");
							break;
						case EnemyAIState.Attacking:
							Agent.Stop ();
							m_playWalkingAudio = PlayWalkingAudioFrequence;
							animator.SetTrigger ("Attack");
							break;
						default:
							Agent.Resume ();
							if (HeadShotAnimation) {
								animator.SetBool ("HeadShot", false);
							}
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Alive means health above zero; OnDisable forces health to zero.
	/// </summary>
	public bool isAlive {
		get{
			return m_CurrentHealth>0;	
		}
	}

	protected override void Awake() {
		base.Awake ();
		animator = GetComponentInChildren<Animator> ();
		currentAIState = EnemyAIState.Init;
		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		// An Animator is required from here on; animationSpeed scales every clip it plays.
		animator.speed = animationSpeed;
		_transform = transform;
		_gameObject = gameObject;
		_rigidbody = rigidbody;

		// On the daily map, speed and acceleration are doubled: MoveSpeed 4 gives 8 for both, and
		// m_moveSpeed keeps 8 for later restores.
		int multiper = 1;
		if (GameController.CurrentPlayingMap==GameMap.DailyMap) {
			multiper = 2;
		}
		Agent.speed = MoveSpeed * multiper;
		Agent.acceleration = MoveSpeed * multiper;
		m_moveSpeed = Agent.speed;
	}

	protected override void Start()
	{
		GamingManager.DoFreezeEnemies += this.FreezeEnemy;
		GamingManager.FreezeAllDelegate += this.FreezeEnemy;
		currentAIState = EnemyAIState.Init;
		base.Start ();
		currentSurvivorTarget = null;
		currentBuildingTarget = null;

		if (GamingManager.Enemies != null) {
			GamingManager.Enemies.Add(this);
		}

		// A walkable mask of 1 allows only navmesh area 0; EnemyWins widens it to 9, which adds
		// area 3.
		Agent.walkableMask = 1;
		m_playWalkingAudio = PlayWalkingAudioFrequence;
		// The destination is the current position, so the agent stays put until the first refresh
		// picks a target.
		Agent.destination = _transform.position;
	}

	protected override void OnSpawned() {
		base.OnSpawned ();
	}

	/// <summary>
	/// Each enable adds one to GamingManager.CharactorsCount and each disable removes one.
	/// </summary>
	protected virtual void OnEnable() {
		GamingManager.CharactorsCount++;
	}

	/// <summary>
	/// On disable the enemy unsubscribes from freeze events and is forced to Dead with zero health.
	/// It drops its targets, leaves the shared list, zeroes child offsets, restores the stored
	/// agent speed and moves to a far-off point.
	/// </summary>
	protected virtual void OnDisable() {
		GamingManager.DoFreezeEnemies -= this.FreezeEnemy;
		GamingManager.FreezeAllDelegate -= this.FreezeEnemy;
		this.currentAIState = EnemyAIState.Dead;
		this.m_CurrentHealth = 0f;
		this.currentSurvivorTarget = null;
		this.currentBuildingTarget = null;
		_transform.localRotation = Quaternion.identity;
		if (GamingManager.Enemies != null) {
			GamingManager.Enemies.Remove(this);
		}
		foreach (Transform child in _transform) {
			child.localPosition = Vector3.zero;
		}
		Agent.speed = m_moveSpeed;
		Agent.velocity = Vector3.zero;
		_transform.position = new Vector3 (9999, 9999, 9999);
		GamingManager.CharactorsCount--;
	}

	/// <summary>
	/// Resets the countdown, so Update calls this again after Frequency seconds (0.5 by default).
	/// The destination is left alone while the enemy is dead, succeeded, frozen or attacking, or
	/// while the path is invalid. SetDestination is called only when the target point has moved.
	/// </summary>
	protected virtual void RefreshTheTarget()
	{
		m_refreshTarget = this.Frequency;
		if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Succeed && AIState != EnemyAIState.Freezing && AIState != EnemyAIState.Attacking && Agent.pathStatus!=NavMeshPathStatus.PathInvalid) {
			Vector3 finalTarget = TargetPosition ();
			if (Agent.destination != finalTarget) {
				Agent.SetDestination (finalTarget);
			}
		}
	}

	/// <summary>
	/// Picks the point to walk to, in this order: the living survivor target; when already Rushing,
	/// the first living survivor within SeekingRange that has fewer than two enemies; the living
	/// building target; the base building; and finally GamingManager.EnemyRushTargetPosition. The
	/// building branches switch to Rushing, so from Init an enemy heads for a building first and
	/// looks for survivors from the next refresh on.
	/// </summary>
	protected virtual Vector3 TargetPosition()
	{
		if (currentSurvivorTarget != null && currentSurvivorTarget.isAlive) {
			return currentSurvivorTarget.SurvivorTransform.position;
		} else if (AIState == EnemyAIState.Rushing) {
			//search for target
			foreach (ISurvivorAI survivor in GamingManager.Survivers) {
				if (survivor.EnemiesCount<2 && survivor.isAlive) {
					Vector3 dir = survivor.SurvivorTransform.position - _transform.position;
					// The comparison uses squares: SeekingRange 10 accepts a survivor 9 units away
					// (81 ≤ 100) and rejects one 11 units away (121).
					if (dir.sqrMagnitude <= SeekingRange * SeekingRange) {
						currentSurvivorTarget = survivor;
						return currentSurvivorTarget.SurvivorTransform.position;
					}
				}
			}
		}

		if (currentBuildingTarget != null && currentBuildingTarget.isAlive) {
			return currentBuildingTarget.BuildingPosition;
		} else {
			currentBuildingTarget = GamingManager.BaseBuilding;
			if (currentBuildingTarget != null && currentBuildingTarget.isAlive) {
				AIState = EnemyAIState.Rushing;
				return currentBuildingTarget.BuildingPosition;
			} else {
				AIState = EnemyAIState.Rushing;
				return GamingManager.EnemyRushTargetPosition;
			}
		}
	}

	protected virtual void Update()
	{
		m_refreshTarget -= Time.deltaTime;
		if (m_refreshTarget < 0) {
			RefreshTheTarget ();
		}

		if (AIState != EnemyAIState.Dead) {

			animator.SetFloat ("Speed", Agent.velocity.sqrMagnitude);
			if (AIState != EnemyAIState.Freezing && AIState != EnemyAIState.Succeed) {
				// New attacks and footsteps happen only outside Attacking, and a survivor in range
				// takes priority over the building target.
				if (AIState != EnemyAIState.Attacking) {
					//Hit survivor
					if (currentSurvivorTarget != null && currentSurvivorTarget.isAlive && (currentSurvivorTarget.SurvivorTransform.position - _transform.position).sqrMagnitude <= (AttackRange) * (AttackRange)) {
						StartAttackTargetSurvivor ();
					} else if(currentBuildingTarget!=null){
						Vector3 dir = currentBuildingTarget.BuildingPosition - _transform.position;
						if (dir.sqrMagnitude <= (AttackRange) * (AttackRange)) {
							StartAttackTargetBuilding ();
						}
					}
					if (AIState != EnemyAIState.Damaged) {
						// Footsteps play every PlayWalkingAudioFrequence seconds, but a step that
						// is due waits while the audio source is still playing. Each step uses a
						// random clip from WalkingAudios.
						if (m_playWalkingAudio <= 0) {
							if (!m_Audio.isPlaying) {
								m_playWalkingAudio = PlayWalkingAudioFrequence;
								m_Audio.PlayOneShot (WalkingAudios [Random.Range (0, WalkingAudios.Length)]);
							}
						} else {
							m_playWalkingAudio -= Time.deltaTime;
						}
					}
				}
				// A dead target is dropped and the state returns to Init, so the next refresh
				// chooses a new point.
				if (currentSurvivorTarget != null && !currentSurvivorTarget.isAlive) {
					AIState = EnemyAIState.Init;
					currentSurvivorTarget = null;
				} else if (currentBuildingTarget != null && !currentBuildingTarget.isAlive) {
					AIState = EnemyAIState.Init;
					currentBuildingTarget = null;
				}

					// While attacking, the enemy turns to face its living target every frame.
					if (AIState == EnemyAIState.Attacking) {
						if (currentSurvivorTarget != null && currentSurvivorTarget.isAlive) {
							_transform.LookAt (currentSurvivorTarget.SurvivorTransform);
						} else if (currentBuildingTarget != null && currentBuildingTarget.isAlive) {
							_transform.LookAt (currentBuildingTarget.BuildingPosition);
						}
					}
			}
		}
	}

	/// <summary>
	/// On death the agent halts. A hit that does not kill stops the enemy for
	/// DamageSpeedRecoveryDuration seconds. Repeated hits cancel the pending recovery, so the pause
	/// restarts from the latest hit.
	/// </summary>
	public override void Damage(float damage)
	{
		base.Damage (damage);
		if (this.m_CurrentHealth <= 0) {
			this.AIState = EnemyAIState.Dead;
			Agent.speed = 0;
			Agent.velocity = Vector3.zero;
		} else if(this.DamageSpeedRecoveryDuration>0){
			this.AIState = EnemyAIState.Damaged;
			Agent.speed = 0;
			Agent.velocity = Vector3.zero;
			if (damageRecoverHandler.Active) {
				damageRecoverHandler.Cancel();
			}
			vp_Timer.In (DamageSpeedRecoveryDuration, recoverSpeed, damageRecoverHandler);
		}
	}

	/// <summary>
	/// The alive check comes first, so only the hit that takes health to zero or below reports the
	/// kill and sets the head-shot flag. Later hits on the corpse do nothing.
	/// </summary>
	public virtual void PlayerCauseDamage(float damage,bool isHeadShot = false)
	{
		lock (lockObj) {
			if (isAlive) {
				this.Damage (damage);

				if (isHeadShot && GamingManager.Player.ShowGameMessage != null) {
					GamingManager.Player.ShowGameMessage.TrySend (Localization.Get ("msg-headshot"));
				}

				if (!this.isAlive) {
					if (HeadShotAnimation) {
						animator.SetBool ("HeadShot", isHeadShot);
					}
					ReportPlayerKill (isHeadShot);
				}
			}
		}
	}

	private void StartAttackTargetSurvivor()
	{
		// An attack chain still running keeps its pace; a second one would hit twice as often.
		if (attackHandler.Active) {
			return;
		}
		_transform.LookAt (currentSurvivorTarget.SurvivorTransform);
		currentSurvivorTarget.AttackedByEnemy (this);
		DoAttackTargetSurvivor ();
	}

	/// <summary>
	/// Deals AttackDamage, then reschedules itself on attackHandler while the survivor lives and
	/// stays within AttackRange. Otherwise a one-shot timer clears the survivor target after
	/// AttackFrequency and returns to Init, unless the enemy has died or frozen in the meantime.
	/// </summary>
	private void DoAttackTargetSurvivor()
	{
		if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing && currentSurvivorTarget != null) {
			AIState = EnemyAIState.Attacking;
			currentSurvivorTarget.ZombieCauseDamage (AttackDamage);
			if (currentSurvivorTarget.isAlive && ((currentSurvivorTarget.SurvivorTransform.position - _transform.position).sqrMagnitude <= AttackRange * AttackRange)) {
				vp_Timer.In (AttackFrequency, DoAttackTargetSurvivor, attackHandler);
				} else {
					vp_Timer.In (AttackFrequency, () => {
						currentSurvivorTarget = null;
						if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing) {
							AIState = EnemyAIState.Init;
						}
					});
				}
		}
	}

	private void StartAttackTargetBuilding()
	{
		if (attackHandler.Active) {
			return;
		}
		DoAttackTargetBuilding();
	}
	
	/// <summary>
	/// Works like the survivor chain, but it repeats for as long as the building lives, with no
	/// range check.
	/// </summary>
	private void DoAttackTargetBuilding()
	{
		if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing && currentBuildingTarget != null) {
			AIState = EnemyAIState.Attacking;
			currentBuildingTarget.Damage (AttackDamage);
			if (currentBuildingTarget.isAlive) {
				vp_Timer.In (AttackFrequency, DoAttackTargetBuilding, attackHandler);
			} else {
				vp_Timer.In (AttackFrequency, () => {
					currentBuildingTarget = null;
					if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing) {
						AIState = EnemyAIState.Init;
					}
				});
			}
		}
	}

	/// <summary>
	/// Ignored for dead or succeeded enemies. Unfreezing restores the walking speed and looks for a
	/// target at once.
	/// </summary>
	private void FreezeEnemy(bool isFreeze)
	{
		if (Agent == null) {
			return;
		}
		if (!isAlive) {
			return;
		}
		if (this.AIState != EnemyAIState.Succeed) {
			if (isFreeze) {
				this.AIState = EnemyAIState.Freezing;
				Agent.speed = 0;
				Agent.velocity = Vector3.zero;
			} else {
				this.AIState = EnemyAIState.Init;
				Agent.speed = m_moveSpeed;
				RefreshTheTarget ();
			}
		}
	}

	public virtual void EnemyWins()
	{
		// Mask 9 sets bits 0 and 3, so the agent may also walk navmesh area 3. The speed is three
		// times the base MoveSpeed, without the daily-map multiplier. Nothing changes if the
		// current path is invalid.
		Agent.walkableMask = 9;
		if (Agent.pathStatus != NavMeshPathStatus.PathInvalid) {
			Agent.destination = GamingManager.EnemyRushTargetPosition;
			Agent.speed = 3 * MoveSpeed;
		}
	}

	/// <summary>
	/// Only a living enemy can succeed; the setter then resumes the agent, counts it in
	/// SucceededEnemies and locks the state.
	/// </summary>
	public virtual void EnemyEnteredTarget()
	{
		if (isAlive) {
			AIState = EnemyAIState.Succeed;
		}
	}

    protected virtual void ReportPlayerKill(bool isHeadShot)
	{
		GamingManager.KilledTheZombie(name, coin, exp, score);
		MissionManager.SimpleReportEnemyKills (GameController.CurrentPlayingMap, 1, isHeadShot, this.name);
	}

	protected virtual void OnDestroy()
	{
		GamingManager.DoFreezeEnemies -= this.FreezeEnemy;
		GamingManager.FreezeAllDelegate -= this.FreezeEnemy;
		StopCoroutine ("ExplosionCoroutine");
	}

	/// <summary>
	/// Restarting the coroutine means a new explosion during an old one gives a fresh two seconds.
	/// </summary>
	public void SetExploasion ()
	{
		StopCoroutine ("ExplosionCoroutine");
		StartCoroutine ("ExplosionCoroutine");
	}

	/// <summary>
	/// For two seconds the agent is stopped and the rigidbody is non-kinematic, so physics can move
	/// the body; then navigation takes over again.
	/// </summary>
	IEnumerator ExplosionCoroutine ()
	{
		Agent.Stop ();
		_rigidbody.isKinematic = false;
		yield return new WaitForSeconds(2);
		Agent.Resume ();
		_rigidbody.isKinematic = true;
	}

	/// <summary>
	/// Ends the damage pause unless the enemy has died or frozen; FreezeEnemy restores the speed
	/// itself when unfreezing.
	/// </summary>
	private void recoverSpeed()
	{
		if (AIState != EnemyAIState.Dead && AIState != EnemyAIState.Freezing) {
			Agent.speed = m_moveSpeed;
			AIState = EnemyAIState.Init;
		}
	}

	/// <summary>
	/// Clears one target and returns to Init, so the next refresh picks a new point.
	/// </summary>
	private void setSurvivorNull()
	{
		currentSurvivorTarget = null;
		AIState = EnemyAIState.Init;
	}
	
	private void setBuildingNull()
	{
		currentBuildingTarget = null;
		AIState = EnemyAIState.Init;
	}
}
