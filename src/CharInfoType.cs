/// <summary>
/// Seven values numbered 0 to 6, from Character through to Rune.
/// </summary>
public enum CharInfoType
{
    Character,
	Talent,
	Skill,
	Gem,
	TopLv,
	Attribute,
	Rune
}
