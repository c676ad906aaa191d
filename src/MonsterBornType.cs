/// <summary>
/// Six values numbered 0 to 5, with STATIC first and the default.
/// </summary>
public enum MonsterBornType
{
	STATIC,
	ANIMATION,
    BEAT_MONSTER,
    DES_PROP,
    ENTER_AREA,
    PLOT
}
