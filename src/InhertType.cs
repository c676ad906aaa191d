/// <summary>
/// Two values: LevelUp 1 and PowerUp 2; zero matches no member.
/// </summary>
public enum InhertType
{
    LevelUp = 1,
    PowerUp
}
