/// <summary>
/// Which side a warning shows on, or None.
/// </summary>
public enum WarningType
{
	None,
	WarningOnLeft,
	WarningOnRight
}
