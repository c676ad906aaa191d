/*
 * Pools HurtNumer popups under one root transform and routes attack results to them. Shot with an
 * attack state first shows a status popup for the listed states. Then, unless the state is one of
 * three that end early, it shows a number when the amount is nonzero. Shot with an icon shows an
 * icon popup. Each display path reuses the first pooled entry whose Free() returns true, or else
 * loads a new HurtNumer unit, parents it to the root and adds it to the list, so the pool only
 * grows until Release clears it.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;

public class FlyNumMgr
{
    private Transform m_root;
    /// <summary>
    /// Every popup created so far; entries are reused and stay in the list until Release.
    /// </summary>
    private List<HurtNumer> m_num_list = new List<HurtNumer>();
    public FlyNumMgr( Transform _root)
    {
        m_root = _root;
    }

    public void Shot(ClientSprite _cs, int _num, AttackState _as, bool _skill)
    {
        // States in this list get a status popup before any number; CRIT and any other unlisted
        // state skip it.
        switch (_as)
        {
            case AttackState.MISS:
            case AttackState.DODGE:
            case AttackState.BLOCK:
            case AttackState.MIAN_YI:
            case AttackState.XI_SHOU:
            case AttackState.DING_SHEN:
            case AttackState.FANG_YU_JIANG_DI:
            case AttackState.FANG_YU_TI_SHEN:
            case AttackState.GONG_JI_JIANG_ID:
            case AttackState.GONG_JI_TI_SHEN:
            case AttackState.KONG_JU:
            case AttackState.LIU_XUE:
            case AttackState.SHAN_BI_TI_SHEN:
            case AttackState.SHAN_BI_JIANG_DI:
            case AttackState.SU_DU_JIANG_DI:
            case AttackState.SU_DU_TI_SHEN:
            case AttackState.XUAN_YUN:
            case AttackState.ZHI_LIAO_JIANG_DI:
            case AttackState.ZHI_LIAO_TI_SHEN:
            case AttackState.ZHI_MANG:
            case AttackState.ZHONG_DU:
            case AttackState.ZHUO_SHAO:
                FlySpec(_cs, _as);
                break;
        }

        // MISS, DODGE and MIAN_YI stop here, so they show only the status popup and never a
        // number, even when _num is nonzero; BLOCK and the other listed states fall through and
        // can show both.
        switch (_as)
        {
            case AttackState.MISS:
            case AttackState.DODGE:
            case AttackState.MIAN_YI:
                return;
        }

        // A zero amount shows no number popup.
        if (_num != 0)
            FlyOne(_cs, _num, _as, _skill);
    }

    public void Shot(ClientSprite _cs, string _icon,bool _follow,bool _dir)
    {

        for (int i = 0; i < m_num_list.Count; i++)
        {
            if (m_num_list[i].Free())
            {
                m_num_list[i].SetSpec(_cs, _icon, _follow,_dir);
                return;
            }
        }

        // No free entry, so a new unit is loaded; setting parent keeps the world scale, so local
        // scale is reset to one afterwards.
        HurtNumer ab = ResMgr.GetSingle().GetUnit("HurtNumer").GetComponent<HurtNumer>();
        ab.transform.parent = m_root;
        ab.transform.localScale = Vector3.one;

        ab.SetSpec(_cs, _icon,_follow,_dir);
        m_num_list.Add(ab);
        
    }

    void FlyOne(ClientSprite _cs, int _num, AttackState _as,bool _skill)
    {
        for (int i = 0; i < m_num_list.Count; i++)
        {
            if (m_num_list[i].Free())
            {
                // Only AttackState.CRIT sets the crit flag; every other state passes false.
                m_num_list[i].SetInfo(_cs, _num, (_as == AttackState.CRIT), _skill);
                return;
            }
        }

        HurtNumer ab = ResMgr.GetSingle().GetUnit("HurtNumer").GetComponent<HurtNumer>();
        ab.transform.parent = m_root;
        ab.transform.localScale = Vector3.one;

        ab.SetInfo(_cs, _num, (_as == AttackState.CRIT), _skill);
        m_num_list.Add(ab);
    }

    void FlySpec(ClientSprite _cs, AttackState _as)
    {
        for (int i = 0; i < m_num_list.Count; i++)
        {
            if (m_num_list[i].Free())
            {
                m_num_list[i].SetSpec(_cs, _as);
                return;
            }
        }

        HurtNumer ab = ResMgr.GetSingle().GetUnit("HurtNumer").GetComponent<HurtNumer>();
        ab.transform.parent = m_root;
        ab.transform.localScale = Vector3.one;

        ab.SetSpec(_cs, _as);
        m_num_list.Add(ab);
    }
    public void Release()
    {
        // Null entries are skipped; clearing afterwards means the next Shot starts a new pool.
        for (int i = 0; i < m_num_list.Count; i++)
        {
            if (m_num_list[i] != null)
                m_num_list[i].Release();
        }

        m_num_list.Clear();
    }
}
