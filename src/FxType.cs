/// <summary>
/// Three effect kinds with explicit codes: ONCE 0, BUFFER 1, BULLET 2.
/// </summary>
public enum FxType
{
    ONCE = 0,
    BUFFER = 1,
    BULLET = 2
}
