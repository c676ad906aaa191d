/*
 * Static helper for the rune screens. The static constructor builds the level-up and plug tab
 * models, whose clicks all go to SwitchTab, and the page list used for notifications. TabModelList
 * refreshes each tab's level lock before handing the list out. MaxAttr lazily caches the strongest
 * first attribute per rune from static rune data. ShowNotification polls each rune page's own
 * static ShowNotification through reflection.
 */
using GameCore;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class RuneHelper
{
    /// <summary>
    /// Maps a rune id (attribute id divided by 1000, floored) to its highest first attribute. It
    /// stays null until the first MaxAttr call and is then reused without being rebuilt.
    /// </summary>
    private static Dictionary<int, AttrEffect> RuneAttrIdMaxMap = null;

    /// <summary>
    /// C# runs this before any static member is used, so both lists exist before Initalize or
    /// ShowNotification read them.
    /// </summary>
    static RuneHelper()
    {
        List<TabMenuNodeModel> tabModelList = new List<TabMenuNodeModel>();
        tabModelList.Add(new TabMenuNodeModel()
        {
            ID = (int)RuneMenuItemType.LevelUp,
            TabName = Localization.Get("RuneLevelUpPage"),
            IconSpriteName = "jinjie", 
            openid = 17,
            IsSelected = false,
            RelatedPageName = "RuneLevelUpPage",
            OnClickCallback = new EventDelegate(new EventDelegate.Callback(SwitchTab)),
        });

        tabModelList.Add(new TabMenuNodeModel()
        {
            ID = (int)RuneMenuItemType.Plug,
            TabName = Localization.Get("RunePlugPage"),
            IconSpriteName = "XiangQian_",
            openid = 15,
            IsSelected = false,
            RelatedPageName = "RunePlugPage",
            OnClickCallback = new EventDelegate(new EventDelegate.Callback(SwitchTab)),
        });
        mTabModelList = tabModelList;

        PageNameList = new List<string>() { "RunePlugPage", "RuneLevelUpPage" };
    }

    /// <summary>
    /// Example: rows 1001 with val 5 and 1002 with val 8 both floor to key 1, so MaxAttr(1) returns
    /// the val 8 effect. The strict greater-than keeps the earlier row on a tie.
    /// </summary>
    public static AttrEffect MaxAttr(int runeAttrId)
    {

        if (RuneAttrIdMaxMap == null)
        {
            RuneAttrIdMaxMap = new Dictionary<int, AttrEffect>();
            for (int i = 0; i < StaticDatar.G.m_runeAttr_list.Count; i++)
            {
                var runeAttrInfo = StaticDatar.G.m_runeAttr_list[i];
                var runeId = Mathf.FloorToInt(runeAttrInfo.id * 0.001f);
                if (!RuneAttrIdMaxMap.ContainsKey(runeId))
                {
                    RuneAttrIdMaxMap.Add(runeId, runeAttrInfo.attr[0]);
                }
                else
                {
                    var old = RuneAttrIdMaxMap[runeId];
                    if (runeAttrInfo.attr[0].val > old.val)
                    {
                        RuneAttrIdMaxMap[runeId] = runeAttrInfo.attr[0];
                    }

                }
            }
        }

        if (RuneAttrIdMaxMap.ContainsKey(runeAttrId))
        {
            return RuneAttrIdMaxMap[runeAttrId];
        }
        else
        {
            // Unknown ids get a fresh default AttrEffect, which is not stored in the cache.
            return new AttrEffect();
        }
        
    }

    /// <summary>
    /// 刷新背包中的符文列表
    /// </summary>
    public static void UpdateRuneModel(Dictionary<string, RuneData> runes)
    {
        Single<InventoryController>.Instance.UpdateRuneModel(runes);
    }

    /// <summary>
    /// Calls Initalize on every read so LimitLevel follows the player's current level.
    /// </summary>
    public static List<TabMenuNodeModel> TabModelList
    {
        get
        {
            Initalize();
            return mTabModelList;
        }
    }

    public static void Initalize()
    {
        for (int i = 0; i < mTabModelList.Count; i++)
        {
            var tabModel = mTabModelList[i];
            string pageName = string.Empty;

            RuneMenuItemType menuType = (RuneMenuItemType)tabModel.ID;
            switch (menuType)
            {
             
                case RuneMenuItemType.LevelUp:
                    pageName = "RuneLevelUpPage";
                    break;
                case RuneMenuItemType.Plug:
                    pageName = "RunePlugPage";
                    break;
            }

            // Zero means unlocked. A page needing level 20 gives 20 to a level 15 player and 0 at
            // level 20, and a page missing from PageRightDic also stays 0.
            int levelLimit = 0;
            JDSystemOpen open = GameInfo.PageRightDic.GetElement(pageName);
            if (open != null)
            {
                if (open.lv > GameInfo.UserInfo.Level)
                {
                    levelLimit = open.lv;
                }
            }
            tabModel.LimitLevel = levelLimit;
        }
    }
    private static void SwitchTab()
    {
        // Relies on s_current being the node whose click invoked this callback.
        var curSelected = UIPoolListNode.s_current as TabMenuNode;
        int tabId = curSelected.Data.ID;
        RuneMenuItemType toufangType = (RuneMenuItemType)tabId;
        string pageName = string.Empty;
        switch (toufangType)
        {
            case RuneMenuItemType.Plug:
                pageName = "RunePlugPage";
                break;
            case RuneMenuItemType.LevelUp:
                pageName = "RuneLevelUpPage";
                break;

        }
        // When IsPageCheckIn reports the target page, the current page is removed from the stack
        // unless it is MainPage, and the tab is selected before ShowPage runs.
        bool showCase = !Single<UIHandler>.Instance.IsPageCheckIn(pageName);
        if (!showCase)
        {
            if (Single<UIHandler>.Instance.CurrentPageName != "MainPage")
            {
                Single<UIHandler>.Instance.RemovePageInStack(Single<UIHandler>.Instance.CurrentPageName);
            }
            curSelected.Selector.Select(tabId);
        }

        Single<UIHandler>.Instance.ShowPage(pageName);
    }

    public static bool ShowNotification()
    {

        bool ret = false;
        for (int i = 0; i < PageNameList.Count; i++)
        {
            string page = PageNameList[i];
             // Looks up each page name as a type in this assembly and calls its public static
             // ShowNotification with no arguments, casting the result to bool. Missing types or
             // methods are skipped, and the first true ends the loop.
             Assembly farme = Assembly.GetExecutingAssembly();
            Type t = farme.GetType(page);
            if(t!=null)
            {
                MethodInfo info = t.GetMethod("ShowNotification", BindingFlags.Static | BindingFlags.Public);
                if (info != null)
                {
                    ret = (bool)info.Invoke(null, new string[] { });
                }
                if (ret)
                    break;
            }
          
        }
        return ret;
    }

    private static List<TabMenuNodeModel> mTabModelList;

    private static List<string> PageNameList;
}
