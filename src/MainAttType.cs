/// <summary>
/// Three values numbered 0 to 2; STRENGTH is explicitly 0 and the default.
/// </summary>
public enum MainAttType
{
    STRENGTH = 0,
	AGILITY,
	INTELLECT
}
