/// <summary>
/// System open ids the arena pages check: the 3v3 arena.
/// </summary>
public static class KeyWords
{
    public const int KeyWord_Atn33 = 8;
}
