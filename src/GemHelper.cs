/*
 * Static helpers for the gem embed and combine screens. They look up gem and gem-slot records in
 * the StaticDatar.G tables, build the two tab models whose click handler switches between the
 * combine and plug pages, and collect attribute effects from the gems in a user's slots. They also
 * work out slot unlock levels and ask page classes, through reflection, whether to show a
 * notification. GemPosMap is built on the first call to the two-argument GetGemPosInfo and reused
 * after that.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class GemHelper
{
    /// <summary>
    /// Colour of a gem slot; a Default slot takes gems of any colour.
    /// </summary>
    public enum TypeColor
    {
        Default = 0,
    }

    /// <summary>
    /// Stays null until the first call to GetGemPosInfo(partPos, gemPos). It is keyed by
    /// pos*10+equip and is never rebuilt, so later changes to m_gemPos_list are not seen.
    /// </summary>
    private static Dictionary<int, JDgemPos> GemPosMap = null;
    public static List<TabMenuNodeModel> TabModelList;

    static GemHelper()
    {

        // Both tabs route clicks to SwitchTab, which casts ID to GemMenuItemType, so each ID must
        // equal the matching enum value. The embed tab starts out selected.
        List <TabMenuNodeModel> tabModelNodeList = new List<TabMenuNodeModel>()
        {

            new TabMenuNodeModel()
            {

                ID = 1,
                TabName = Localization.Get("GemMenuCombine"),
                IconSpriteName = "HeCheng",
                IsSelected = false,
                OnClickCallback = new EventDelegate(SwitchTab),
                RelatedPageName = "GemCombinePage",

            },

            new TabMenuNodeModel()
            {

                ID = 2,
                TabName = Localization.Get("GemMenuEmbed"),
                IconSpriteName = "XiangQian",
                IsSelected = true,
                OnClickCallback = new EventDelegate(SwitchTab),
                RelatedPageName = "GemPlugPage",
            },


        };

        TabModelList = tabModelNodeList;
    }

    /// <summary>
    /// Returns null when pos is not a key of m_gemPos_dic.
    /// </summary>
    public static JDgemPos GetGemPosInfo(int pos)
    {

        if (StaticDatar.G.m_gemPos_dic.ContainsKey(pos))
        {

            return StaticDatar.G.m_gemPos_dic[pos];
        }

        return null;
    }

    // int gemPos - 部件对应的灵石槽位
    // int partPos - 部件位置

    public static JDgemPos GetGemPosInfo(int partPos, int gemPos)
    {


        if (GemPosMap == null)
        {

            GemPosMap = new Dictionary<int, JDgemPos>();

            List<JDgemPos> posList = StaticDatar.G.m_gemPos_list;
            for (int i = 0; i < posList.Count; i++)
            {
                // For example, pos 3 on equip 2 gives key 32. Keys stay distinct only while equip
                // is 0–9. When two records share a key, the first one in the list is kept.
                int key =  posList[i].pos*10+posList[i].equip;
                if (!GemPosMap.ContainsKey(key))
                {

                    GemPosMap.Add(key, posList[i]);

                }


            }

        }

        // key: gemPos*10+partPos

        if (GemPosMap.ContainsKey(gemPos*10+partPos))
        {

            // The caller's gemPos fills the pos digit and partPos fills the equip digit, so
            // partPos 2 with gemPos 3 reads key 32.
            return GemPosMap[gemPos * 10 + partPos];
        }

        return null;
    }

    public static JDgem GetGemInfo(int gemId)
    {

        if (StaticDatar.G.m_gem_dic.ContainsKey(gemId))
        {

            return StaticDatar.G.m_gem_dic[gemId];
        }

        return null;
    }

    /// <summary>
    /// True only when sub is at least 1 and no more than count. For example, sub 3 with count 5 is
    /// true, sub 3 with count 2 is false, and sub 0 is always false.
    /// </summary>
    public static bool CanCombine(this JDgem gemInfo, int count)
    {

        return gemInfo.sub <= count && gemInfo.sub > 0;
    }

    public static bool IsLocked(int posId)
    {
        JDgemPos info = StaticDatar.G.m_gemPos_dic.GetElement(posId);
        // A slot whose unlock level equals the player's level counts as unlocked.
        return info.ulv > GameCore.GameInfo.UserInfo.Level;
    }

    static void SwitchTab()
    {

        // The tab that was clicked comes from UIPoolListNode.s_current. An ID that matches neither
        // case leaves nextPageName empty.
        TabMenuNode item = UIPoolListNode.s_current as TabMenuNode;
        int itemId = item.Data.ID;
        GemMenuItemType itemType = (GemMenuItemType)itemId;
        string nextPageName = string.Empty;

        switch (itemType)
        {

            case GemMenuItemType.Embed:
                nextPageName = "GemPlugPage";
                break;
            case GemMenuItemType.Combine:
                nextPageName = "GemCombinePage";
                break;
            default:
                break;
        }

        // When IsPageCheckIn returns true, the current page is removed from the stack unless it is
        // MainPage, and the tab is selected. In every case ShowPage is then called.
        bool isNextPageInStack = !Single<GameCore.UIHandler>.Instance.IsPageCheckIn(nextPageName);

        if (!isNextPageInStack)
        {

            // if prev page is not 'MainPage'
            // remove prev tabpage from stack
            if (Single<GameCore.UIHandler>.Instance.CurrentPageName != "MainPage")
            {

                Single<GameCore.UIHandler>.Instance.RemovePageInStack(Single<GameCore.UIHandler>.Instance.CurrentPageName);
            }

            item.Selector.Select(itemId);
        }

        Single<GameCore.UIHandler>.Instance.ShowPage(nextPageName);
    }

    /// <summary>
    /// Goes through every slot's gem ID, skips IDs with no gem record and attributes whose val is
    /// 0, and hands the rest to BasicHelper.TotalEffects.
    /// </summary>
    public static List<AttrEffect> SelfGemAttrEffectList(this UserData userData)
    {

        List<AttrEffect> attrEffectList = new List<AttrEffect>();

        for (int i = 0; i < userData.GPos.Count; i++)
        {

            JDgem gemInfo = GetGemInfo(userData.GPos[i]);

            if (gemInfo != null)
            {

                for (int j = 0; j < gemInfo.attr.Count; j++)
                {

                    if (gemInfo.attr[j].val != 0)
                    {
                        attrEffectList.Add(gemInfo.attr[j]);
                    }

                }

            }

        }

        attrEffectList = BasicHelper.TotalEffects(attrEffectList);

        return attrEffectList;
    }

    public static List<AttrEffect> ArmorGemAttrEffectList(this UserData userData, int armorPos)
    {

        List<AttrEffect> attrEffectList = new List<AttrEffect>();

        for (int i = 0; i < userData.GPos.Count; i++)
        {

            JDgem gemInfo = GetGemInfo(userData.GPos[i]);
            // The slot index i is used as the pos key. Only gems whose slot record has equip equal
            // to armorPos are kept.
            JDgemPos gemPosinfo = StaticDatar.G.m_gemPos_dic.GetElement(i);
                    
            if (gemInfo != null && gemPosinfo != null && gemPosinfo.equip == armorPos)
            {

                for (int j = 0; j < gemInfo.attr.Count; j++)
                {

                    if (gemInfo.attr[j].val != 0)
                    {
                        attrEffectList.Add(gemInfo.attr[j]);
                    }

                }

            }

        }

        attrEffectList = BasicHelper.TotalEffects(attrEffectList);

        return attrEffectList;
    }

    public static bool ArmorShowNew(int armorPos)
    {

        // Takes the unlock level of slot 1 on this armor part. The part shows as new only when
        // GemPlugPage.ShowNewPlug is set and that level equals PlugUnlockedLevel.
        int firstUnlockedPosLevel = GetGemPosInfo(armorPos, 1).ulv;
        return GemPlugPage.ShowNewPlug && firstUnlockedPosLevel == PlugUnlockedLevel();
    }

    public static int PlugUnlockedLevel()
    {
            
        int level = 0;

        for (int i = 0; i < StaticDatar.G.m_gemPos_list.Count; i++)
        {
            JDgemPos posInfo = StaticDatar.G.m_gemPos_list[i];
            // Keeps the ulv of the last entry, in list order, that the player has reached. For
            // example, entries 10, 20, 30 at level 25 give 20. If no entry is reached, the result
            // is 0.
            if (GameCore.GameInfo.UserInfo.Level >= posInfo.ulv)
            {
                level = posInfo.ulv;
            }
        }

        return level;
    }

    /// <summary>
    /// Each name must resolve through Assembly.GetType, so it has to be the type's full name,
    /// namespace included.
    /// </summary>
    private static List<string> PageNameList = new List<string>()
    {
        "GemPlugPage",
        "GemCombinePage",
        
    };

    public static bool ShowNotification()
    {

        bool show = false;

        for (int i = 0; i < PageNameList.Count; i++) {

            string pageName = PageNameList[i];

            // GetExecutingAssembly方法用于取得当前应用程序集
            Assembly assembly = Assembly.GetExecutingAssembly();

            // 获取类所在的全路径（包括命名空间）
            Type type = assembly.GetType(pageName);

            if (type != null)
            {

                // 获取当前类型的方法
                MethodInfo methodInfo = type.GetMethod("ShowNotification",
                                                        BindingFlags.Static
                                                        | BindingFlags.Public);

                if (methodInfo != null)
                {

                    // The call passes an empty argument array, so the target must take no
                    // parameters and return bool. The loop stops at the first true result, and
                    // pages whose type or method is not found are skipped.
                    show = (bool)methodInfo.Invoke(null, new string[0]);
                }

                if (show)
                {

                    break;

                }
            }

        }

        return show;
    }

}

/// <summary>
/// Plain data for a gem part node. LockedLevel holds text and defaults to an empty string.
/// </summary>
public class GemPartNodeModel : SelectableModel
{


    public string LockedLevel = string.Empty;
    public string ArmorPartIcon;
    public string ArmorPartName;
    public bool ShowNew;
    public bool ShowNotification;

    public GemPartNodeModel()
    {


    }

}
