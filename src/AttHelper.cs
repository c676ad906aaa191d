/*
 * Turns per-attribute [flat value, percentage] rows, indexed by AttType, into final combat
 * attributes, with percentages in units of 0.0001 so 10000 means +100%. The core overload applies
 * each ordinary stat's own percentage and merges the shared MAIN_ATT row into the chosen main
 * attribute. It then converts primary stats and ratings through configured coefficients and level
 * formulas, applies the remaining percentages and clamps each result to its descriptor range. The
 * other overloads only convert plain ints and allocate the output.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class AttHelper
{

    /// <summary>
    /// Wraps the raw int rows into ObscuredInt pairs before computing.
    /// </summary>
    public static List<ObscuredInt> GetFinalAtt(int _main_att_id, List<List<int>> _att, int _lv)
    {
        return GetFinalAtt(_main_att_id, TransObscuredList(_att), _lv);
    }

    /// <summary>
    /// Allocates a zero-filled result with one slot per AttType below MAX, then fills it in place
    /// through the core overload.
    /// </summary>
    public static List<ObscuredInt> GetFinalAtt(int _main_att_id, List<List<ObscuredInt>> _att, int _lv)
    {
        List<ObscuredInt> _final = new List<ObscuredInt>();
        for (AttType _t = AttType.MAIN_ATT; _t < AttType.MAX; _t ++)
        {
            _final.Add(0);
        }
        GetFinalAtt(_main_att_id, _att, _final, _lv);
        return _final;
    }

    /// <summary>
    /// Returns false for the effect, rating, health and attack ids listed below. Every other id,
    /// including values outside the enum, counts as base and gets its percentage applied in the
    /// first pass.
    /// </summary>
    public static bool IsBase(int _id)
    {
        switch ((AttType)_id) {
            case AttType.FAST_EFFECT:
            case AttType.SPLASH_EFFECT:
            case AttType.MASTER_EFFECT:
            case AttType.ALL_ROUND_EFFECT:
            case AttType.TANACITY_EFFECT:
            case AttType.SUCK_RATING:
            case AttType.REBOUND_EFFECT:

            case AttType.MAX_HEALTH:
            case AttType.PHY_ATTACK:
            case AttType.MAGIC_ATTACK:
            case AttType.CRIT_RATING:
            case AttType.HIT_RATING:
            case AttType.DODGE_RATING:
            case AttType.BLOCK_RATING:
            case AttType.DE_CRIT_RATING:
            case AttType.PRICK_EFFECT:

            return false;
        }
        return true;
    }

    /// <summary>
    /// Every output row has exactly two entries, flat value then percentage: missing entries become
    /// 0 and extra ones are dropped, so an empty row yields [0, 0].
    /// </summary>
    public static List<List<ObscuredInt>> TransObscuredList(List<List<int>> data)
    {
        var r = new List<List<ObscuredInt>>();
        for (int i = 0; i < data.Count; i++)
        {
            r.Add(new List<ObscuredInt>());
            for (int j = 0; j < 2; j++)
            {
                if (j < data[i].Count)
                {
                    r[i].Add(data[i][j]);
                }
                else
                {
                    r[i].Add(0);
                }
            }
        }
        return r;
    }

    public static void GetFinalAtt(int _main_att_id, List<List<ObscuredInt>> _att, List<ObscuredInt> _final, int _lv)
    {
        // Grows the output so every input row has a slot; the fixed AttType lookups later still
        // need _att itself to reach those indices.
        if (_final.Count < _att.Count)
        {
            for (int i = _final.Count; i < _att.Count; i++)
            {
                _final.Add(0);
            }
        }
        List<float> _base_att = new List<float>();
        for (int i = 0; i < _att.Count; i ++)
        {
            // The main attribute and the shared MAIN_ATT row stay 0 here because the next block
            // handles them together. Non-base ids also stay 0, so they start from converted
            // amounts only.
            if (IsBase(i) && i != _main_att_id && i != (int)AttType.MAIN_ATT)
            {
                // For example, [200, 1500] gives 200 * 1.15 = 230. _base_att grows by one entry
                // per row, so its index always matches i.
                _base_att.Add((_att[i][0] * (1f + _att[i][1] * 0.0001f)));
                _final[i] = (int)_base_att[i];
            }
            else
            {
                _base_att.Add(0);
            }
        }
        // 主属性转化 
        if (_main_att_id != -1)
        {
            // Flat values and percentages are summed before multiplying: MAIN_ATT [100, 2000] plus
            // main [50, 500] gives 150 * 1.25 = 187.5, floored to 187.
            int _f_att_value = (_att[(int)AttType.MAIN_ATT][0] + _att[_main_att_id][0]);
            int _f_att_persent = _att[(int)AttType.MAIN_ATT][1] + _att[_main_att_id][1];
            float _f_att = _f_att_value * (1f + _f_att_persent / 10000f);
            _base_att[_main_att_id] = _f_att;
            _final[_main_att_id] = Mathf.FloorToInt(_base_att[_main_att_id]);
        }
        // 最终属性计算
        _base_att[(int)AttType.MAX_HEALTH] += (int)(_base_att[(int)AttType.STA] * StaticDatar.G.m_gontshi_config_dic["Sta2Hea"].val);
        _base_att[(int)AttType.PHY_ATTACK] += (int)(_base_att[(int)AttType.STR] * StaticDatar.G.m_gontshi_config_dic["Str2Phy"].val);
        _base_att[(int)AttType.PHY_ATTACK] += (int)(_base_att[(int)AttType.AGI] * StaticDatar.G.m_gontshi_config_dic["Age2Phy"].val);
        _base_att[(int)AttType.MAGIC_ATTACK] += (int)(_base_att[(int)AttType.WIL] * StaticDatar.G.m_gontshi_config_dic["Mag2Mag"].val);
        // Rating conversions divide by a linear level term: with M = 2, N = 50 and level 25, 300
        // rating gives 300 / 100 = 3.
        _base_att[(int)AttType.PRICK_EFFECT] += (int)(_base_att[(int)AttType.PRICK_RATING] / (StaticDatar.G.m_gontshi_config_dic["prick_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["prick_N"].val));
        _base_att[(int)AttType.CRIT_RATING] += (int)(_base_att[(int)AttType.CRIT_EFFECT] / (StaticDatar.G.m_gontshi_config_dic["crit_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["crit_N"].val));
        _base_att[(int)AttType.DE_CRIT_RATING] += (int)(_base_att[(int)AttType.DE_CRIT_EFFECT] / (StaticDatar.G.m_gontshi_config_dic["crit_def_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["crit_def_N"].val));

        // Dodge and block also add their own first-pass final value times 0.0001 to the divisor,
        // so these lines must run after the first loop has set those entries.
        _base_att[(int)AttType.DODGE_RATING] += (int)(_base_att[(int)AttType.DODGE_EFFECT] / (_final[(int)AttType.DODGE_EFFECT] * 0.0001f + StaticDatar.G.m_gontshi_config_dic["dodge_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["dodge_N"].val));
        _base_att[(int)AttType.BLOCK_RATING] += (int)(_base_att[(int)AttType.BLOCK_EFFECT] / (_final[(int)AttType.BLOCK_EFFECT] * 0.0001f + StaticDatar.G.m_gontshi_config_dic["block_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["block_N"].val));
        _base_att[(int)AttType.SUCK_RATING] += (int)(_base_att[(int)AttType.SUCK_EFFECT] / (StaticDatar.G.m_gontshi_config_dic["suck_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["suck_N"].val));
        _base_att[(int)AttType.REBOUND_EFFECT] += (int)(_base_att[(int)AttType.REBOUND_RATING] / (StaticDatar.G.m_gontshi_config_dic["rebound_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["rebound_N"].val));

        _base_att[(int)AttType.FAST_EFFECT] += (int)(_base_att[(int)AttType.FAST_RATING] / (StaticDatar.G.m_gontshi_config_dic["fast_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["fast_N"].val));
        _base_att[(int)AttType.SPLASH_EFFECT] += (int)(_base_att[(int)AttType.SPLASH_RATING] / (StaticDatar.G.m_gontshi_config_dic["splash_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["splash_N"].val));
        _base_att[(int)AttType.MASTER_EFFECT] += (int)(_base_att[(int)AttType.MASTER_RATING] / (StaticDatar.G.m_gontshi_config_dic["master_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["master_N"].val));
        _base_att[(int)AttType.ALL_ROUND_EFFECT] += (int)(_base_att[(int)AttType.ALL_ROUND_RATING] / (StaticDatar.G.m_gontshi_config_dic["all_round_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["all_round_N"].val));
        _base_att[(int)AttType.TANACITY_EFFECT] += (int)(_base_att[(int)AttType.TANACITY_RATING] / (StaticDatar.G.m_gontshi_config_dic["tanacity_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["tanacity_N"].val));
        _base_att[(int)AttType.HIT_RATING] += (int)(_base_att[(int)AttType.HIT_EFFECT] / (StaticDatar.G.m_gontshi_config_dic["hit_M"].val * _lv + StaticDatar.G.m_gontshi_config_dic["hit_N"].val));
        // Non-base ids combine their flat value with the converted amount and then apply their own
        // percentage. For example, health [1000, 500] plus 200 from stamina gives 1200 * 1.05 =
        // 1260. Base ids keep their first-pass value.
        for (int i = 0; i < _att.Count; i ++)
        {
            if (!IsBase(i))
            {
                _final[i] = (int)(((_att[i][0] + _base_att[i])) * (1f + _att[i][1] * 0.0001f));
            }
            // Any id with a descriptor is clamped, base or not, so the configured bounds override
            // every computed value.
            if (StaticDatar.G.m_NAttrDesc_dic.ContainsKey(i))
            {
                var _desc = StaticDatar.G.m_NAttrDesc_dic[i];
                _final[i] = Mathf.Clamp((int)_final[i], _desc.min, _desc.max);
            }
        }
    }

}
