/// <summary>
/// Anything the player's bullets and explosions can hurt.
/// </summary>
public interface IBase
{
	bool isAlive { get; }
	void PlayerCauseDamage(float damage, bool isHeadShot = false);
	void SetExploasion();
}
