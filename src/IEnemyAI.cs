/// <summary>
/// An enemy that reports its current EnemyAIState.
/// </summary>
public interface IEnemyAI
{
	EnemyAIState AIState { get; }
}
