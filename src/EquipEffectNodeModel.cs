/// <summary>
/// An effect row of an equipment, rune or soul book page: the effect row with, where the page
/// shows it, the most the effect can reach (MaxHead, MaxValue).
/// </summary>
public class EquipEffectNodeModel : EffectNodeModel
{
    public string MaxHead = string.Empty;
    public string MaxValue = string.Empty;
}
