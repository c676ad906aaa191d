/// <summary>
/// Flags of the item info page argument (see ItemInfoPage.RefreshView).
/// </summary>
public enum ItemInfoShowBtnType
{
    showBtnSources,
}
