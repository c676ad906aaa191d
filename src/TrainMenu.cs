/*
 * Tab bar for the training pages. Five localized tabs go into a SelectableContainer, and a click
 * sends the tab's ID through SwitchTab. SwitchTab drops the current page from the page stack
 * unless it is CharacterPage, marks the tab selected and shows the page for that
 * TrainMenuItemType.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;

public class TrainMenu : View
{
    #region UI
    [UIComponent("MenuContainer", UIComponentAttribute.E_KeyType.Name)]
    public SelectableContainer MenuContainer;

    /// <summary>
    /// Tabs are listed in the order 3, 4, 2, 1, 0, so a tab's list position differs from its ID.
    /// SetTab and SwitchTab both work with the ID, and only the first entry, ID 3, starts selected.
    /// </summary>
    private List<TabModel> mTabModelList = new List<TabModel>
                                                {
                                                    new TabModel { ID = 3, TabName = Localization.Get("Skill"), IsSelected = true },
                                                    new TabModel { ID = 4, TabName = Localization.Get("Talent"), IsSelected = false },
                                                    new TabModel { ID = 2, TabName = Localization.Get("Element"), IsSelected = false },
                                                    new TabModel { ID = 1, TabName = Localization.Get("Limit"), IsSelected = false },
                                                    new TabModel { ID = 0, TabName = Localization.Get("MainPageTopLv"), IsSelected = false },
                                                };
    #endregion

    #region 方法
    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake() {
        UIComponentAttribute.InitComponents(this.gameObject, this);

        MenuContainer.SelecableList = mTabModelList;
        MenuContainer.SelectCallback = this.OnClick;
        MenuContainer.Refresh();
    }

    public void SetTab(int tabId)
    {
        MenuContainer.Select(tabId);
    }

    /// <summary>
    /// 转换
    /// </summary>
    /// <param name="tabId"></param>
    private void SwitchTab(int tabId)
    {
        TrainMenuItemType showType = (TrainMenuItemType)tabId;
        // CurrentPageName is read before ShowPage changes it, so the page being left is removed.
        // CharacterPage is left on the stack.
        if (Single<UIHandler>.Instance.CurrentPageName != "CharacterPage")
        {
            Single<UIHandler>.Instance.RemovePageInStack(Single<UIHandler>.Instance.CurrentPageName);
        }

        MenuContainer.Select(tabId);
        // An ID that matches no TrainMenuItemType case still updates the selection but shows no
        // page.
        switch (showType)
        {
            case TrainMenuItemType.TopLevel: // 限制突破
                Single<UIHandler>.Instance.ShowPage("HonorPage");
                break;
            case TrainMenuItemType.Talent: // 卓越
                Single<UIHandler>.Instance.ShowPage("TalentPage");
                break;
            case TrainMenuItemType.Ambit: // 境界
                Single<UIHandler>.Instance.ShowPage("AmbitPage");
                break;
            case TrainMenuItemType.Element: // 元素
                Single<UIHandler>.Instance.ShowPage("ElementPage");
                break;
            case TrainMenuItemType.Skill: // 技能
                Single<UIHandler>.Instance.ShowPage("SkillPage");
                break;
        }
    }

    private void OnClick(object tabModel)
    {
        // A non-TabModel argument leaves model null, and reading ID then throws.
        TabModel model = tabModel as TabModel;
        SwitchTab(model.ID);
    }
    #endregion
}
