/// <summary>
/// Two arena modes: A1V1 and A3V3, numbered 0 and 1 by default.
/// </summary>
public enum ArenaType
{
    A1V1,
    A3V3,
}
