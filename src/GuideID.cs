/// <summary>
/// The help guide of the enchant page.
/// </summary>
public static class GuideID
{
    public const int E_Enchant = 25;
}
