/// <summary>
/// Five target kinds numbered 0 to 4, with SELF first and the default.
/// </summary>
public enum GroundTargetType
{
    SELF,
    TEAMMATE,
    ENEMY,
    TEAMMATE_OCC,
    ENEMY_OCC
}
