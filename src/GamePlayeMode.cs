/// <summary>
/// Two modes: NORMAL is explicitly 0 and the default, RES implicitly 1.
/// </summary>
public enum GamePlayeMode
{
	NORMAL = 0,
	RES
}
