/*
 * A survivor that walks by NavMeshAgent toward GamingManager.SurvivorTargetPosition, stops while
 * enemies attack it and runs on once each attacker is dead or frozen. Setting AIState plays
 * animator triggers and shows or hides the help effect. Being saved reports to GamingManager and
 * MissionManager and returns the object to its pool. OnEnable and OnDisable keep GamingManager's
 * character count and freeze delegate balanced, and OnDisable resets state so a pooled survivor
 * starts clean when OnSpawned reruns Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SurvivorAiWithNavAgent : SurvivorDamageHandler, IBase, ISurvivorAI
{
    /// <summary>
    /// Speed of Survivor
    /// </summary>
    public float MoveSpeed = 2.0f;

    public float animationSpeed = 0.5f;

    /// <summary>
    /// animator
    /// </summary>
    Animator animator;

    NavMeshAgent agent;
    /// <summary>
    /// Fetched once and cached; if the object has no NavMeshAgent, an error is logged and one is
    /// added through _gameObject.
    /// </summary>
    protected NavMeshAgent Agent
    {
        get
        {
            if(agent == null)
            {
                agent = GetComponent<NavMeshAgent>();
            }
            if(agent == null)
            {
                Debug.LogError("Add agent on " + name);
                agent = _gameObject.AddComponent<NavMeshAgent>();
            }
            return agent;
        }
    }
    
    /// <summary>
    /// cache transform
    /// </summary>
    protected Transform _transform;

    /// <summary>
    /// cache gameObject
    /// </summary>
    protected GameObject _gameObject;

    protected Rigidbody _rigidbody;

    SurvivorNeedHelpParticle helpParticle;

    public Transform SurvivorTransform
    {
        get { return _transform; }
    }

    public bool isAlive
    {
        get { return m_CurrentHealth > 0;}
    }

    SurvivorAIState currentAIState;

    /// <summary>
    /// Effects apply only when _gameObject is set and the component is enabled. Start and OnDisable
    /// assign currentAIState directly, so those changes trigger no animation or particle.
    /// </summary>
    public SurvivorAIState AIState
    {
        get
        {
            return currentAIState;
        }
        protected set
        {
            currentAIState = value;
            if (_gameObject != null && enabled)
            {
                switch (currentAIState)
                {

                    case SurvivorAIState.Dead:
                        helpParticle.HideHelp();
                        animator.SetTrigger("Dying");
                        break;
                    case SurvivorAIState.Damaged:
                        helpParticle.ShowHelpAt(_transform.position);
                        // play beaten animation
                        animator.SetTrigger("Beaten");
                        break;
                    default:
                        helpParticle.HideHelp();
                        break;
                }
            }
        }
    }

    private List<IEnemyAI> attackingEnemies = new List<IEnemyAI>();

    /// <summary>
    /// Mirrors attackingEnemies.Count after each change to the list.
    /// </summary>
    public int EnemiesCount { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        animator = GetComponentInChildren<Animator>();
        // Must be set before Agent is first read below, since the getter adds a missing agent
        // through it.
        _gameObject = gameObject;

        if(animator == null)
        {
            // Falls back to inactive children; with no Animator at all, indexing [0] throws.
            animator = GetComponentsInChildren<Animator>(true)[0];
        }
        animator.speed = animationSpeed;

        _transform = transform;

        _rigidbody = rigidbody;

        Agent.speed = MoveSpeed;
        Agent.acceleration = MoveSpeed;

        helpParticle = GetComponent<SurvivorNeedHelpParticle>();

        if(helpParticle == null)
        {
            helpParticle = _gameObject.AddComponent<SurvivorNeedHelpParticle>();
        }
    }
    /// <summary>
    /// Also run from OnSpawned on each reuse; base.Start respawns and refills health before the
    /// agent is sent off and the survivor is registered.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        attackingEnemies.Clear();

        Agent.SetDestination(GamingManager.SurvivorTargetPosition);

        currentAIState = SurvivorAIState.Runing;
        EnemiesCount = 0;
        if (GamingManager.Survivers != null)
        {
            GamingManager.Survivers.Add(this as ISurvivorAI);
        }
    }

    protected override void OnSpawned()
    {
        Start();
    }

    /// <summary>
    /// OnEnble 增加游戏人数
    /// </summary>
    protected virtual void OnEnable()
    {
        GamingManager.FreezeAllDelegate += Freeze;
        GamingManager.CharactorsCount++;
    }

    /// <summary>
    /// OnDisable 移除游戏人数
    /// </summary>
    protected virtual void OnDisable()
    {
        GamingManager.FreezeAllDelegate -= Freeze;
        attackingEnemies.Clear();
        currentAIState = SurvivorAIState.Dead;
        // Zero health keeps isAlive false until the next respawn refills it.
        m_CurrentHealth = 0;
        EnemiesCount = 0;

        if (GamingManager.Survivers != null)
        {
            GamingManager.Survivers.Remove(this as ISurvivorAI);
        }

        // Undoes rotation and child offsets left by physics or animation so the next spawn starts
        // upright.
        _transform.localRotation = Quaternion.identity;
        foreach (Transform child in _transform)
        {
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
        }

        Agent.speed = MoveSpeed;
        Agent.velocity = Vector3.zero;
        // An explosion's coroutine stops with the object, so its end is restored here.
        Agent.Resume();
        if (_rigidbody != null) _rigidbody.isKinematic = true;

        GamingManager.CharactorsCount--;
    }

    void Update()
    {
        if(AIState == SurvivorAIState.Dead || AIState == SurvivorAIState.Saved) return;

        animator.SetFloat("Speed", Agent.velocity.sqrMagnitude);

        if (AIState == SurvivorAIState.Damaged)
        {
            // Goes backwards so removing an entry does not skip the next one.
            for (int i = attackingEnemies.Count - 1; i >= 0; i--)
            {
                if (attackingEnemies[i].AIState == EnemyAIState.Dead || attackingEnemies[i].AIState == EnemyAIState.Freezing)
                {
                    attackingEnemies.Remove(attackingEnemies[i]);
                    EnemiesCount = attackingEnemies.Count;
                }
            }
            // Running resumes only from Damaged once no attacker is left; Freezing and other
            // states are left alone.
            if (EnemiesCount == 0)
            {
                Agent.speed = MoveSpeed;
                AIState = SurvivorAIState.Runing;
            }
        }
    }

    public override void Damage(float damage)
    {
        base.Damage(damage);

        // Zero or less health halts the agent for good; otherwise the survivor shows the help
        // effect and the beaten animation.
        if(m_CurrentHealth <= 0)
        {
            AIState = SurvivorAIState.Dead;

            Agent.speed = 0;
            Agent.velocity = Vector3.zero;
        }
        else
        {
            AIState = SurvivorAIState.Damaged;
        }
    }

    public void PlayerCauseDamage(float damage, bool isHeadShot = false)
    {
        // Shares lockObj with AttackedByEnemy so the alive check, damage and kill count stay
        // together.
        lock (lockObj)
        {
            if (isAlive)
            {
                if (GamingManager.Player.ShowGameMessage != null) GamingManager.Player.ShowGameMessage.TrySend(Localization.Get("lb-dontshootsurvivors"));

                Damage(damage);

                // A player kill is counted in this counter.
                if (!isAlive) GamingManager.PlayerKillSurvivorsCount++;
            }
        }
    }

    public void AttackedByEnemy(IEnemyAI enemy)
    {
        lock (lockObj)
        {
            // The same enemy can be added twice; the survivor stays stopped until every entry is
            // dead or frozen.
            attackingEnemies.Add(enemy);
            EnemiesCount = attackingEnemies.Count;
            Agent.speed = 0;
            Agent.velocity = Vector3.zero;
        }
    }

    public void ZombieCauseDamage(float damage)
    {
        Damage(damage);
    }

    object lockObj = new object();

    /// <summary>
    /// 设置是否冻结状态
    /// </summary>
    /// <param name="isFreeze">是否冻结状态</param>
    void Freeze(bool isFreeze)
    {
        if (!isAlive) return;

        if (isFreeze)
        {
            // Unfreezing sets Init, not Runing, and restores speed.
            AIState = SurvivorAIState.Freezing;
            Agent.speed = 0;
            Agent.velocity = Vector3.zero;
        }
        else
        {
            AIState = SurvivorAIState.Init;
            Agent.speed = MoveSpeed;
        }
    }

    void OnDestroy()
    {
        GamingManager.FreezeAllDelegate -= Freeze;
        StopCoroutine("ExplosionCoroutine");
    }

    /// <summary>
    /// Despawning or deactivating disables the object, so OnDisable does the cleanup; the guard
    /// prevents a second report.
    /// </summary>
    public virtual void SurvivorSaved()
    {
        if (isAlive && AIState != SurvivorAIState.Saved)
        {
            AIState = SurvivorAIState.Saved;

            GamingManager.SavedTheSurvivor(name);
            MissionManager.SimpleReportSurvivorSaves(GameController.CurrentPlayingMap, 1,name);

            RemoveBulletHoles();

			if (PathologicalGames.PoolManager.Pools ["Humanoid"].IsSpawned (_transform)) {
				PathologicalGames.PoolManager.Pools["Humanoid"].Despawn(_transform);
			} else {
				_gameObject.SetActive (false);
			}
        }
    }

    public void SetExploasion() 
    {
        // Restarting means the 2-second window counts from the latest explosion.
        StopCoroutine("ExplosionCoroutine");
        StartCoroutine("ExplosionCoroutine");
    }

    IEnumerator ExplosionCoroutine()
    {
        Agent.Stop();
        // Physics moves the body while the agent is stopped; both are restored after 2 seconds.
        _rigidbody.isKinematic = false;

        yield return new WaitForSeconds(2.0f);
        Agent.Resume();
        _rigidbody.isKinematic = true;
    }
}
