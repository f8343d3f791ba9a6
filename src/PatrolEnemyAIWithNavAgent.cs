/*
 * A nav-agent enemy that chooses its destination on each query. It keeps chasing a live survivor
 * it locked onto. Otherwise it seeks any living survivor within SeekingRange that has fewer than
 * two enemies, and failing that it wanders between random patrol points, pausing PatrolDelay at
 * each. On restart, enemies placed in the scene return to their start pose, while pooled ones drop
 * the subscription.
 */
using UnityEngine;

public class PatrolEnemyAIWithNavAgent : EnemyAIWithNavAgent
{
    private float patrolTime;
    public float PatrolDelay = 1; 
    private bool isHandlered = true;
    

    protected override void Awake()
    {
        base.Awake();
        GamingManager.RestartDelegate += Restart;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GamingManager.RestartDelegate -= Restart;
    }

    private bool isSpawned = false;

    protected override void OnSpawned()
    {
        isSpawned = true;
        base.OnSpawned();
    }

    protected virtual void Restart()
    {
        // Only scene-placed enemies reset; for a pool-spawned enemy, the first restart
        // unsubscribes instead.
        if (!isSpawned)
        {
            _transform.position = m_StartPosition;
            _transform.rotation = m_StartRotation;
            Start();
        }
        else
        {
            GamingManager.RestartDelegate -= Restart;
        }
    }

    protected override Vector3 TargetPosition()
    {
        if (currentSurvivorTarget != null)
        {
            if (currentSurvivorTarget.isAlive)
            {
                return currentSurvivorTarget.SurvivorTransform.position;
            }
            else
            {
                currentAIState = EnemyAIState.Patrol;
                currentSurvivorTarget = null;
            }
        }

        if (currentAIState == EnemyAIState.Patrol)
        {
            foreach (ISurvivorAI item in GamingManager.Survivers)
            {
                if (item.EnemiesCount < 2 && item.isAlive)
                {
                    Vector3 offset = item.SurvivorTransform.position - _transform.position;
                    // Squared distances avoid a square root; a SeekingRange of 10 accepts an
                    // offset whose sqrMagnitude is up to 100.
                    if (offset.sqrMagnitude <= SeekingRange * SeekingRange)
                    {
                        currentSurvivorTarget = item;
                        currentAIState = EnemyAIState.Following;
                        return currentSurvivorTarget.SurvivorTransform.position;
                    }
                }
            }
        }
       
        currentAIState = EnemyAIState.Patrol;
        // On arrival within 2 units, the first call starts the PatrolDelay wait. A later call
        // after the wait returns a new random point, redrawn until it differs from the current
        // destination.
        if (Agent.remainingDistance <= 2)
        {
            if (!isHandlered)
            {
                patrolTime = Time.time + PatrolDelay;
                isHandlered = true;
            }
            else if(isHandlered && Time.time >= patrolTime)
            {
                currentAIState = EnemyAIState.Patrol;
                isHandlered = false;

                Vector3 patrolPoint;

                do
                {
                    patrolPoint = GamingManager.GetRandomPatrolEmemyTargetPosition();
                }
                while (Agent.destination == patrolPoint);
                return patrolPoint;
            }
        }

        // Otherwise the current destination is kept.
        return Agent.destination;
    }

    public override void EnemyWins()
    {
      
    }
    
}
