/// <summary>
/// Five modes coded 1 to 5; zero, the default, matches no member.
/// </summary>
public enum MoveFinishMode
{ 
    DIS_FINISH = 1,
    COL_TARGET,
    LAND_FINISH,
    COL_ENEMY,
    COL_TEAM,
}
