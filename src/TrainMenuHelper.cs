/*
 * Static data and click handling for the training tab bar. TabModelList returns five
 * TabMenuNodeModel entries, one per TrainMenuItemType, after Initalize recomputes each entry's
 * LimitLevel from the page-open table and the player's level. Each entry's OnClickCallback is
 * SwitchTab, which finds the clicked node, resolves the target page, updates the page stack and
 * selection when that page can be entered, and then shows it. When the switch starts from
 * CharacterPage, the shown page's IntoStarAnim is played with HideCity, which releases the
 * UIScene.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public static class TrainMenuHelper
{
    #region UI组件
    /// <summary>
    /// The list is static, so every caller of TabModelList shares these same model objects, and
    /// selection or LimitLevel written to one is seen by all. Only the TopLevel entry starts
    /// selected. openid is the value TabMenu matches against the guide's openAnimid.
    /// </summary>
    private static List<TabMenuNodeModel> mTabModelList = new List<TabMenuNodeModel> { 
                                                                                        new TabMenuNodeModel 
                                                                                        { 
                                                                                            ID = (int)TrainMenuItemType.Skill, 
                                                                                            TabName = Localization.Get("MenuSkill"), 
                                                                                            IconSpriteName = "JiNeng",
                                                                                            openid = 17,
                                                                                            IsSelected = false,
                                                                                            RelatedPageName = "SkillPage",
                                                                                            OnClickCallback = new EventDelegate(SwitchTab),
                                                                                        },

                                                                                        new TabMenuNodeModel 
                                                                                        { 
                                                                                            ID = (int)TrainMenuItemType.Element, 
                                                                                            TabName = Localization.Get("MenuElement"), 
                                                                                            IconSpriteName = "YuanSu",
                                                                                            openid = 15,
                                                                                            IsSelected = false,
                                                                                            RelatedPageName = "ElementPage",
                                                                                            OnClickCallback = new EventDelegate(SwitchTab),
                                                                                        },

                                                                                        new TabMenuNodeModel 
                                                                                        { 
                                                                                            ID = (int)TrainMenuItemType.Ambit, 
                                                                                            TabName = Localization.Get("Limit"), 
                                                                                            IconSpriteName = "JingJie",
                                                                                            openid = 16,
                                                                                            IsSelected = false,
                                                                                            RelatedPageName = "AmbitPage",
                                                                                            OnClickCallback = new EventDelegate(SwitchTab),
                                                                                        },

                                                                                        new TabMenuNodeModel 
                                                                                        { 
                                                                                            ID = (int)TrainMenuItemType.TopLevel, 
                                                                                            TabName = Localization.Get("MainPageHonor"), 
                                                                                            IconSpriteName = "DianFeng",
                                                                                            openid = 72,
                                                                                            IsSelected = true,
                                                                                            RelatedPageName = "HonorPage",
                                                                                            OnClickCallback = new EventDelegate(SwitchTab),
                                                                                        },

                                                                                        new TabMenuNodeModel
                                                                                        { 
                                                                                            ID = (int)TrainMenuItemType.Talent, 
                                                                                            TabName = Localization.Get("MenuTalent"), 
                                                                                            IconSpriteName = "TianFu",
                                                                                            openid = 19,
                                                                                            IsSelected = false,
                                                                                            RelatedPageName = "TalentPage",
                                                                                            OnClickCallback = new EventDelegate(SwitchTab),
                                                                                        },};

    /// <summary>
    /// Each read reruns Initalize, so LimitLevel reflects the player's level at the moment of the
    /// read rather than when the list was built.
    /// </summary>
    public static List<TabMenuNodeModel> TabModelList
    {
        get
        {
            Initalize();
            return mTabModelList;
        }
    }
    #endregion

    #region 方法
    /// <summary>
    /// The switch repeats each entry's RelatedPageName by ID to find its key into
    /// GameInfo.PageRightDic.
    /// </summary>
    public static void Initalize()
    {
        for (int i = 0; i < mTabModelList.Count; i++)
        {
            TabMenuNodeModel model = mTabModelList[i];
            string lvReqPageName = string.Empty;
            // The enum cast relies on each ID being a TrainMenuItemType value, which holds because
            // the list builds its IDs from that enum.
            switch ((TrainMenuItemType)model.ID)
            {
                case TrainMenuItemType.TopLevel:
                    lvReqPageName = "HonorPage";
                    break;
                case TrainMenuItemType.Talent:
                    lvReqPageName = "TalentPage";
                    break;
                case TrainMenuItemType.Ambit:
                    lvReqPageName = "AmbitPage";
                    break;
                case TrainMenuItemType.Element:
                    lvReqPageName = "ElementPage";
                    break;
                case TrainMenuItemType.Skill:
                    lvReqPageName = "SkillPage";
                    break;
            }


            // 配置文件，取得当前所需要的等级信息
            int lv = 0;
            // LimitLevel stays 0 when the page has no entry or the player already meets the level;
            // otherwise it holds the required level. Example: a page needing level 30 gives 30 for
            // a level-25 player and 0 for a level-30 player.
            JDSystemOpen openData = GameInfo.PageRightDic.GetElement(lvReqPageName);
            if (openData != null && openData.lv > GameInfo.UserInfo.Level)
            {
                lv = openData.lv;
            }

            // Every entry is rewritten on each pass, so a page unlocked since the last read drops
            // back to 0.
            model.LimitLevel = lv;
        }
    }

    /// <summary>
    /// EventDelegate invokes this method with no arguments, so the clicked node is read from
    /// UIPoolListNode.s_current. If that is not a TabMenuNode, node is null and reading Data
    /// throws.
    /// </summary>
    private static void SwitchTab()
    {
        TabMenuNode node = UIPoolListNode.s_current as TabMenuNode;

        int tabid = node.Data.ID;
        TrainMenuItemType showType = (TrainMenuItemType)tabid;
        string targetPageName = string.Empty;
        GameObjectCallBack callBack = null;
        // callBack stays null unless the current page is CharacterPage. So the star intro and
        // HideCity only follow a switch made from the character page, and between training pages
        // the target is shown with no callback.
        switch (showType)
        {
            case TrainMenuItemType.TopLevel: // 限制突破
                targetPageName = "HonorPage";
                if (Single<UIHandler>.Instance.CurrentPageName == "CharacterPage")
                {
                    // The lambda receives the shown page's GameObject; if the matching page
                    // component is missing, GetComponent returns null and reading IntoStarAnim
                    // throws. HideCity is handed to Play as its argument.
                    callBack = (go) =>
                    {
                        var page = go.GetComponent<HonorPage>();
                        page.IntoStarAnim.Play(HideCity);
                    };
                }
                break;
            case TrainMenuItemType.Talent: // 卓越
                targetPageName = "TalentPage";
                if (Single<UIHandler>.Instance.CurrentPageName == "CharacterPage")
                {
                    callBack = (go) =>
                        {
                            var page = go.GetComponent<TalentPage>();
                            page.IntoStarAnim.Play(HideCity);
                        };
                }
                break;
            case TrainMenuItemType.Ambit: // 境界
                targetPageName = "AmbitPage";
                if (Single<UIHandler>.Instance.CurrentPageName == "CharacterPage")
                {
                    callBack = (go) =>
                        {
                            var page = go.GetComponent<AmbitPage>();
                            page.IntoStarAnim.Play(HideCity);
                        };
                }
                break;
            case TrainMenuItemType.Element: // 元素
                targetPageName = "ElementPage";
                if (Single<UIHandler>.Instance.CurrentPageName == "CharacterPage")
                {
                    callBack = (go) =>
                        {
                            var page = go.GetComponent<ElementPage>();
                            page.IntoStarAnim.Play(HideCity);
                        };
                }
                break;
            case TrainMenuItemType.Skill: // 技能
                targetPageName = "SkillPage";
                if (Single<UIHandler>.Instance.CurrentPageName == "CharacterPage")
                {
                    callBack = (go) =>
                        {
                            var page = go.GetComponent<SkillPage>();
                            page.IntoStarAnim.Play(HideCity);
                        };
                }
                break;
        }


        // 目标页面可进入时，若当前不是人物页面，则从页面栈中移除当前页面
        if (Single<UIHandler>.Instance.IsPageCheckIn(targetPageName))
        {
            // Stack removal and selection happen only when IsPageCheckIn passes, but ShowPage
            // below runs either way, so a page that fails the check still gets a ShowPage request
            // while the tab selection stays unchanged. The current page is read before ShowPage
            // replaces it, so the page being left is removed, while CharacterPage stays on the
            // stack.
            if (Single<UIHandler>.Instance.CurrentPageName != "CharacterPage")
            {
                Single<UIHandler>.Instance.RemovePageInStack(Single<UIHandler>.Instance.CurrentPageName);
            }

            // Selecting by ID marks the clicked tab in the container that owns the node.
            node.Selector.Select(tabid);
        }

        Single<UIHandler>.Instance.ShowPage(targetPageName, callBack);
    }

    /// <summary>
    /// This is passed to IntoStarAnim.Play for switches made from CharacterPage, and it releases
    /// the UIScene singleton.
    /// </summary>
    private static void HideCity(){
        MonoSingle<UIScene>.Instance.Release();
    }

    #endregion
}
