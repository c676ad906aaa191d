/// <summary>
/// Five values numbered 0 to 4; NORMAL is explicitly 0 and the default.
/// </summary>
public enum DMatType
{
	NORMAL = 0,
    DEAD_SUIPIAN,
    HERO_SHOW1,
    HERO_SHOW2,
    HERO_SHOW3
}
