/*
 * Helpers for skill effect ids and for the text form of numbers and vectors used by sync messages.
 * An effect id's group is its integer quotient by 10000, which picks both a display name and the
 * table that holds its detail name. GetVec3FromStr and GetStrFromeVec3 form a pair for "x,z" with
 * y dropped, while the R-prefixed pair carries all three components. All number text is read and
 * written with the invariant culture.
 */
using System;
using System.Globalization;
using UnityEngine;

public class R3SkillUtiliy
{
    /// <summary>
    /// 技效能力分组.
    ///</summary>
    public static NSkillEffectType GetSkillEffectTypeById(int _id)
    {
        // Integer division drops the last four digits; for example, id 30512 gives group 3.
        int card_type = _id / 10000;

        return (NSkillEffectType)card_type;
    }

    public static string GetSkillEffectNameById(int _id)
    {
        int card_type = _id / 10000;

        // The group number plus 26 is the string key; for example, id 30512 gives group 3 and key
        // "29".
        return StaticDataMgr.GetStr(((int)card_type+26).ToString());
    }

    public static string GetSkillEffectInfoById(int _id)
    {


        NSkillEffectType kind =  R3SkillUtiliy.GetSkillEffectTypeById(_id);

        string _runMsg = string.Empty;

        // Only the SE group checks its table first and falls back to a text naming the missing id.
        // The other listed groups index their tables directly, and a group not listed leaves the
        // detail empty.
        switch (kind )
        {
            case NSkillEffectType.DAMAGE:
                _runMsg = StaticDatar.G.m_NSkillEffectDamage_dic[_id].name;
                break;
            case NSkillEffectType.SPEC:
                _runMsg = StaticDatar.G.m_NSkillEffectSpe_dic[_id].name;
                break;
            case NSkillEffectType.TANSHE:
                _runMsg = StaticDatar.G.m_NSkillEffectTs_dic[_id].name;
                break;
            case NSkillEffectType.GROUND:
                _runMsg = StaticDatar.G.m_NSkillEffectGround_dic[_id].name;
                break;
            case NSkillEffectType.FLAG:
                _runMsg = StaticDatar.G.m_NSkillEffectFlag_dic[_id].name;
                break;
            case NSkillEffectType.MOVE:
                _runMsg = StaticDatar.G.m_NSkillEffectMove_dic[_id].name;
                break;
            case NSkillEffectType.ANI:
                _runMsg = StaticDatar.G.m_NSkillEffectAni_dic[_id].name;
                break;
            case NSkillEffectType.FX:
                _runMsg = StaticDatar.G.m_NSkillEffectFx_dic[_id].name;
                break;
            case NSkillEffectType.SE:
                if (StaticDatar.G.m_NSkillEffectSe_dic.ContainsKey(_id))
                {
                    _runMsg = StaticDatar.G.m_NSkillEffectSe_dic[_id].name;
                }
                else
                {
                    _runMsg = "音效"+_id+" 为空";
                }
                break;
            case NSkillEffectType.FLY:
                _runMsg = StaticDatar.G.m_NSkillEffectFly_dic[_id].name;
                break;
            case NSkillEffectType.CALL:
                _runMsg = StaticDatar.G.m_NSkillEffectCall_dic[_id].name;
                break;
            case NSkillEffectType.SAIYA:
                _runMsg = StaticDatar.G.m_NSkillEffectSaiya_dic[_id].name;
                break;
            case NSkillEffectType.OTHER:
                _runMsg = StaticDatar.G.m_NSkillEffectOther_dic[_id].name;
                break;
        }

        // The result is the bracketed group name followed by the detail name.
        return "[" + R3SkillUtiliy.GetSkillEffectNameById(_id) + "]" + _runMsg;
    }

    public static Vector3 GetVec3FromStr(string _msg)
    {
        string[] pos_list = _msg.Split(',');
        Vector3 _vec = new Vector3();
        // Reads "x,z" into (x, 0, z); for example, "1.5,-2.0" gives (1.5, 0, -2). A string with
        // fewer than two fields throws.
        _vec.x = float.Parse(pos_list[0], CultureInfo.InvariantCulture);
        _vec.y = 0;
        _vec.z = float.Parse(pos_list[1], CultureInfo.InvariantCulture);
        return _vec;
    }

    // A number of a sync message: its sender writes it with the decimal separator of its own
    // locale, a point or a comma.
    public static float GetFloatFromStr(string _msg)
    {
        // For example, "1,25" and "1.25" both give 1.25.
        return float.Parse(_msg.Replace(',', '.'), CultureInfo.InvariantCulture);
    }

    public static string GetStrFromeVec3(Vector3 _vec)
    {
        // Writes one decimal and drops y; for example, (1.27, 5, -2) gives "1.3,-2.0".
        return _vec.x.ToString("0.0", CultureInfo.InvariantCulture) + "," + _vec.z.ToString("0.0", CultureInfo.InvariantCulture);
    }

    public static Vector3 GetRVec3FromStr(string _msg)
    {
        // This is the inverse of GetRStrFromeVec3: three comma-separated fields, with y kept.
        string[] pos_list = _msg.Split(',');
        Vector3 _vec = new Vector3();
        _vec.x = float.Parse(pos_list[0], CultureInfo.InvariantCulture);
        _vec.y = float.Parse(pos_list[1], CultureInfo.InvariantCulture);
        _vec.z = float.Parse(pos_list[2], CultureInfo.InvariantCulture);
        return _vec;
    }

    public static string GetRStrFromeVec3(Vector3 _vec)
    {
        return _vec.x.ToString("0.0", CultureInfo.InvariantCulture) + "," + _vec.y.ToString("0.0", CultureInfo.InvariantCulture) + "," + _vec.z.ToString("0.0", CultureInfo.InvariantCulture);
    }
}
