/*
 * Depth and placement names that pages hand to UIHandler.AddControl and CreateUnit. The ones cast
 * to int are enums; the others are used as the int itself and are constants. The numbers follow
 * the plain depths given beside them (a top bar at 4, a menu bar at 1, tabs at 0).
 */
public enum UIZOrder
{
    UIZO_Bottom = 0,
    UIZO_Top = 4,
}

public enum UITemplateName
{
    FontControl,
    GetInvitionControl,
}

public static class UIExtendEffect
{
    public const int NONE = 0;
    public const int TOP = 4;
}

public static class eControlCheckFullScreenType
{
    public const int Hide = 4;
}

public static class eControlCsvType
{
    public const int Components = 1;
}

