/// <summary>
/// States an enemy reports through IEnemyAI.AIState, from Init to Dead.
/// </summary>
public enum EnemyAIState
{
	Init,
	Rushing,
	Patrol,
	Following,
	Attacking,
	Damaged,
	Freezing,
	Succeed,
	Dead
}
