/// <summary>
/// Six prop kinds numbered 0 to 5, BLOCK first and STATIC_BLOCK last.
/// </summary>
public enum CorePropType
{ 
    BLOCK,
    CHEST,
    TOWER,
    ZCRES,
    ZCRES_HOME,
    STATIC_BLOCK,
}
