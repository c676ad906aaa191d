using UnityEngine;

/// <summary>
/// A tab of the equipment and rune selectors: its name, the selected mark, and greyed while closed.
/// </summary>
public class InventoryTabView : TabView
{
    [UIComponent("SelectSprite", false)]
    private UISprite mSelectSprite = null;

    public ClosableTabModel ClosableTabModel
    {
        get { return m_data as ClosableTabModel; }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (mSelectSprite != null)
        {
            mSelectSprite.gameObject.SetActive(TabModel.IsSelected);
        }
        bool closed = ClosableTabModel != null && ClosableTabModel.IsClosed;
        TabName.color = closed ? Color.gray : Color.white;
    }
}
