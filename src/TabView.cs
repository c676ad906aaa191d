/*
 * Tab entry that shows TabName from a TabModel, whose selection flag and ID come from
 * SelectableModel; selection handling is left to SelectableView.
 */
using UnityEngine;

public class SelectableModel
{
    public bool IsSelected;
    public int ID;
}

public class TabModel : SelectableModel
{
    public string TabName;
}

public class TabView : SelectableView
{
    [UIComponentAttribute("TabLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel TabName;
    public TabModel TabModel
    {
        get { return m_data as TabModel; }
    }

    public override void Refresh()
    {
        base.Refresh();
        TabName.text = TabModel.TabName;
    }
}
