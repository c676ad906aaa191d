/*
 * Static helpers over the honor tables and the user's added attribute points. They list the
 * attributes for an occupation, read and sum points, test for the top rank and track a rank
 * change. From and To keep a two-step history across calls, which SetHonorValue shifts and
 * ShowRankUpPage uses.
 */
using System;
using System.Collections.Generic;
using GameCore;

public static class HonorHelper
{
    private static int From;
    private static int To;
    /// <summary>
    /// 获取可以加点类型的属性
    /// </summary>
    /// <returns>属性数据列表</returns>
    public static List<JDhonorAttr> GetTopLvAttrInfo(OccType occ)
    {
        var list = new List<JDhonorAttr>();
        for (int i = 0; i < StaticDatar.G.m_honorAttr_list.Count; i++)
        {
            var attr = StaticDatar.G.m_honorAttr_list[i];
            // zhiye 0 marks an attribute open to every occupation; any other value is kept only
            // when it equals occ.
            if (attr.zhiye == 0)
            {
                list.Add(attr);
            }
            else if (attr.zhiye == (((int)occ)))
            {
                list.Add(attr);
            }
        }

        return list;
    }
    //已加点的值
    public static int AttrValue(int attrId, UserData userInfo = null)
    {
        int value = 0;
        if (userInfo == null)
        {
            userInfo = GameInfo.UserInfo;
        }
        //判断当前属性是否已经加过点
        if (userInfo.honorAttr.ContainsKey(attrId.ToString()))
        {
            value = userInfo.honorAttr[attrId.ToString()];
        }
        return value;
    }
    //已加点的总和
    public static int AddedAttributes()
    {
        // A null map counts as zero points.
        if(GameInfo.UserInfo.honorAttr==null )
        {
            return 0;
        }
        int valueSum = 0;
        foreach(var value in GameInfo.UserInfo.honorAttr.Values)
        {
            valueSum += value;
        }
        return valueSum;
    }
    //爵位是否达到最高级
    public static bool TopLvRoof(int lv)
    {
        // True when lv is at least the id of the last entry in the honor list.
        return StaticDatar.G.m_honor_list[StaticDatar.G.m_honor_list.Count - 1].id <= lv;
    }
    //可以加属性,判断前台爵位是否升级,如果升级打开界面，记录两个值到这个辅助类里
    public static void SetHonorValue(int curValue)
    {
        // For example, calls with 3 and then 4 leave From at 3 and To at 4.
        From = To;
        To = curValue;
    }
    public static void ShowRankUpPage()
    {
        // The page arg is, for example, "JunXianUpPage&3&4". Feeding the current level back
        // afterwards makes From equal To, so the same change is not shown twice while the level
        // stays the same.
        if (From != To)
        {         
            Single<UIHandler>.Instance.ShowPage(string.Format("JunXianUpPage&{0}&{1}", From, To));
            SetHonorValue(GameInfo.UserInfo.HonorLv);
        }        
    }

}
