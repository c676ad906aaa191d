/// <summary>
/// Six values numbered 0 to 5; NONE is 0 and therefore the default.
/// </summary>
public enum BufferOutType
{
	NONE,
	TIME,
	ATTACK_NUM,
	USE_SKILL,
    PHY_ATTACK,
	MAGIC_ATTACK
}
