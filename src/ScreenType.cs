/// <summary>
/// Depths of the controls fitted to the screen's edges: the top bar under the safe area, the
/// bottom menu across the width.
/// </summary>
public static class ScreenType
{
    public const int BOTTOM_FIT_WIDTH = 0;
    public const int SCREEN_FIT_SAFEAREA = 4;
}
