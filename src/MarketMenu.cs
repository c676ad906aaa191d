/*
 * Tab bar for the market. Four localized tabs with IDs 0 to 3 are handed to a SelectableContainer,
 * whose select callback maps the chosen tab's ID to a page to show. Camera blur is turned on while
 * the menu is enabled and off when it is disabled.
 */
using GameCore;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketMenu : View
{
    [UIComponent("MenuContainer", UIComponentAttribute.E_KeyType.Name)]
    public SelectableContainer MenuContainer;
    /// <summary>
    /// SwitchTab casts each tab ID to MarketMenuItemType, so every ID must match a value of that
    /// enum. Only the first tab starts selected.
    /// </summary>
    private List<TabModel> mTabModelList = new List<TabModel>
                                                {
                                                    new TabModel { ID = 0, TabName = Localization.Get("4024"), IsSelected = true },
                                                    new TabModel { ID = 1, TabName = Localization.Get("4471"), IsSelected = false },
                                                    new TabModel { ID = 2, TabName = Localization.Get("4025"), IsSelected = false },
                                                    new TabModel { ID = 3, TabName = Localization.Get("4026"), IsSelected = false },
                                                };


    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);

        // The list and callback are assigned before Refresh so that the container draws these tabs
        // and routes clicks to OnClick.
        MenuContainer.SelecableList = mTabModelList;
        MenuContainer.SelectCallback = this.OnClick;
        MenuContainer.Refresh();
    }

    //MarketMenu为UIPage 打开时Open打开 关闭时 Close关闭
    void OnEnable()
    {
        MainCamera.GetSingle().OpenBlur(1, 1, 2);
    }

    void OnDisable()
    {
        MainCamera.GetSingle().CloseBlur();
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
        MarketMenuItemType showType = (MarketMenuItemType)tabId;
        // An ID with no matching case shows no page. The Gift and VIPGIFT cases open the same
        // GiftPage name and differ only in the suffix after the ampersand.
        switch (showType)
        {
            case MarketMenuItemType.Charge: // 充值
                Single<UIHandler>.Instance.ShowPage("ChargePage");
                break;
            case MarketMenuItemType.VIPGIFT: // vip
                Single<UIHandler>.Instance.ShowPage("GiftPage&vip");
                break;
            case MarketMenuItemType.Gift: // 礼包
                Single<UIHandler>.Instance.ShowPage("GiftPage&gift");
                break;
            case MarketMenuItemType.Month: // 月卡
                Single<UIHandler>.Instance.ShowPage("MonthCardPage");
                break;
        }
    }



    private void OnClick(object tabModel)
    {
        // The container passes the selected item as object. Anything that is not a TabModel leaves
        // model null, and reading ID then throws.
        TabModel model = tabModel as TabModel;
        SwitchTab(model.ID);
    }
}
