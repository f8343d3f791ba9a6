/// <summary>
/// States of a survivor AI, from Init through to Saved or Dead.
/// </summary>
public enum SurvivorAIState
{
	Init,
	Runing,
	Damaged,
	Freezing,
	Saved,
	Dead
}
