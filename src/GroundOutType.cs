/// <summary>
/// Four values coded 1 to 4 starting at TIME; zero matches no member.
/// </summary>
public enum GroundOutType
{
    TIME = 1,
    USE_SKILL,
    ENEMY_COL,
    TEAM_COL
}
