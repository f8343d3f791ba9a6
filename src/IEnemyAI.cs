using UnityEngine;

public interface IEnemyAI
{
	EnemyAIState AIState { get; }
	Transform EnemyTransform { get; }
	bool isAlive { get; }
}
