/*
 * Two-tab menu for the wings page. Both localized tabs go into a SelectableContainer, and a
 * selected tab's ID is cast to WingsMenuItemType and opens WingsPage with the suffix &0 or &1.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;

public class WingsMenu : View
{
    [UIComponent("MenuContainer", UIComponentAttribute.E_KeyType.Name)]
    public SelectableContainer MenuContainer;

    /// <summary>
    /// Only the first tab, ID 0, starts selected. Each ID must be a value of WingsMenuItemType for
    /// SwitchTab to open a page.
    /// </summary>
    private List<TabModel> mTabModelList = new List<TabModel>
                                                {
                                                    new TabModel { ID = 0, TabName = Localization.Get(4987), IsSelected = true },
                                                    new TabModel { ID = 1, TabName = Localization.Get(4988), IsSelected = false },
                                                };

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        MenuContainer.SelecableList = mTabModelList;
        MenuContainer.SelectCallback = this.OnClick;
        MenuContainer.Refresh();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void SetIndex(int tabId)
    {
        MenuContainer.Select(tabId);
    }

    /// <summary>
    /// 转换
    /// </summary>
    /// <param name="tabId"></param>
    private void SwitchTab(int tabId)
    {
        WingsMenuItemType showType = (WingsMenuItemType)tabId;
        // Both cases open the same WingsPage name and differ only in the suffix after the
        // ampersand; any other ID shows nothing.
        switch (showType)
        {
            case WingsMenuItemType.Illusion: // 幻化
                Single<UIHandler>.Instance.ShowPage("WingsPage&0");
                break;
            case WingsMenuItemType.Train: // 训练
                Single<UIHandler>.Instance.ShowPage("WingsPage&1");
                break;
        }
    }

    private void OnClick(object tabModel)
    {
        // A non-TabModel argument leaves model null, and reading ID then throws.
        TabModel model = tabModel as TabModel;
        SwitchTab(model.ID);
    }
}
