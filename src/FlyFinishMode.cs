/// <summary>
/// Five finish modes coded 1 to 5; the default 0 matches no member.
/// </summary>
public enum FlyFinishMode
{ 
    DIS_FINISH = 1,
    COL_ENEMY_FINISH,
    BACK_FINISH,
    COL_TEAM_FINISH,
    COL_ANY,
}
