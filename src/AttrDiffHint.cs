/// <summary>
/// Three values, None (0, the default), Up (1) and Down (2).
/// </summary>
public enum AttrDiffHint
{
    None,
    Up,
    Down
}
