/// <summary>
/// The depth of a control that belongs to the page (the top bar).
/// </summary>
public enum EUnitCtrl
{
    BelongTo = 4,
}
