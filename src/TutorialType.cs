/// <summary>
/// Help guide of the equipment inheritance page.
/// </summary>
public static class TutorialType
{
    public const int ET_EQUIPINHERT_ZERO = 9;
}
