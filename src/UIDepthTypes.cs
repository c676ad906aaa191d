/*
 * Depth and placement names that pages hand to UIHandler.AddControl and CreateUnit. The ones cast
 * to int are enums; the others are used as the int itself and are constants. The numbers follow
 * the plain depths given beside them (a top bar at 4, a menu bar or selector at 1, tabs at 0, an
 * item unit at 5, a consume item at 3, a pop-up message at 1000).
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


public enum EDepthType
{
    CTRL = 0,
    UI = 1,
    TOP = 4,
    MESSAGE = 1000,
}

public enum EUnitLayer
{
    NodeUI = 0,
    Normal = 1,
    Item = 3,
    Low = 5,
}

public enum EUnitCtrl
{
    BelongTo = 4,
}

public static class E_ControlPosition
{
    public const int Relative = 0;
    public const int Top = 4;
}

public static class ScreenType
{
    public const int BOTTOM_FIT_WIDTH = 0;
    public const int SCREEN_FIT_SAFEAREA = 4;
}

public static class GameWidgetType
{
    public const int TopBar = 4;
}
