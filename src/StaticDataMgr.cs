/*
 * Provides a lazily created shared instance, static text lookups and effect file lookups. Each
 * GetStr overload funnels into GetStr(string), which asks Localization.Get for the template, and
 * those with arguments pass that template and one or two values to string.Format. FxConfigExit and
 * FxPath probe eleven effect dictionaries on StaticDatar.G in the same order, m_fx_dic and then
 * m_fx1_dic through m_fx10_dic, so the two agree on whether a key is found. No member reads
 * instance state; all lookups are static.
 */
using UnityEngine;
//添加静态数据类
/*
 * 2.在StaticDatar添加Dictionary结构
 * 3.解析一般不需要修改
 * */

public class StaticDataMgr
{
    /// <summary>
    /// Stays null until the first GetSingle call creates the instance.
    /// </summary>
    private static StaticDataMgr m_single = null;
    public static StaticDataMgr GetSingle()
    {
        if (m_single == null) { m_single = new StaticDataMgr(); }
        return m_single;
    }

    /// <summary>
    /// Example: the template "{0}/{1}" with 3 and 5 gives "3/5"; a template citing {2} makes
    /// string.Format throw FormatException, because only two values follow.
    /// </summary>
    public static string GetStr(string _id, int _arg1, int _arg2)
    {
        return string.Format(GetStr(_id), _arg1, _arg2);
    }
    public static string GetStr(string _id, string _arg1, string _arg2)
    {
        return string.Format(GetStr(_id), _arg1, _arg2);
    }
    public static string GetStr(string _id, int _arg1, string _arg2)
    {
        return string.Format(GetStr(_id), _arg1, _arg2);
    }
    public static string GetStr(string _id, string _arg1, int _arg2)
    {
        return string.Format(GetStr(_id), _arg1, _arg2);
    }
    public static string GetStr(string _id, string _arg1)
    {
        return string.Format(GetStr(_id), _arg1);
    }
    public static string GetStr(string _id, int _arg1)
    {
        return string.Format(GetStr(_id), _arg1);
    }
    /// <summary>
    /// Looks up by the decimal text of the id, so 1001 and "1001" reach the same entry.
    /// </summary>
    public static string GetStr(int _id)
    {
        return GetStr(_id.ToString());
    }

    /// <summary>
    /// Every other GetStr overload ends here, so changing the lookup source changes them all.
    /// </summary>
    public static string GetStr(string _id)
    {
        return Localization.Get(_id);
    }

    /// <summary>
    /// Must check the same dictionaries as FxPath; a dictionary added to one method but not the
    /// other would make them disagree.
    /// </summary>
    public static bool FxConfigExit(string _file)
    {
        if (StaticDatar.G.m_fx_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx1_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx2_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx3_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx4_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx5_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx6_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx7_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx8_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx9_dic.ContainsKey(_file)) { return true; }
        if (StaticDatar.G.m_fx10_dic.ContainsKey(_file)) { return true; }
        return false;
    }
    public static string FxPath(string _file)
    {
        // Order sets priority: a key in both m_fx_dic and m_fx3_dic returns the m_fx_dic path, and
        // each hit costs a ContainsKey call and an indexer lookup.
        if (StaticDatar.G.m_fx_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx_dic[_file].path; }
        if (StaticDatar.G.m_fx1_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx1_dic[_file].path; }
        if (StaticDatar.G.m_fx2_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx2_dic[_file].path; }
        if (StaticDatar.G.m_fx3_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx3_dic[_file].path; }
        if (StaticDatar.G.m_fx4_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx4_dic[_file].path; }
        if (StaticDatar.G.m_fx5_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx5_dic[_file].path; }
        if (StaticDatar.G.m_fx6_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx6_dic[_file].path; }
        if (StaticDatar.G.m_fx7_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx7_dic[_file].path; }
        if (StaticDatar.G.m_fx8_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx8_dic[_file].path; }
        if (StaticDatar.G.m_fx9_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx9_dic[_file].path; }
        if (StaticDatar.G.m_fx10_dic.ContainsKey(_file)) { return StaticDatar.G.m_fx10_dic[_file].path; }
        // A miss yields string.Empty; a found entry returns its path as stored.
        return string.Empty;
    }
}
