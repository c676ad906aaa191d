/*
 * Tracks which valkyrie in the list is current and her cooldown. Update counts m_cd down by the
 * elapsed time, and CanUse needs it at 0 or below. Use moves the index forward and loads the
 * cooldown of the valkyrie now current.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 战斗中英雄携带的女武神：按顺序轮流出场，当前女武神的技能取自其阶级行(id x 1000 + rank)，
/// 冷却按该技能的 cd(毫秒)计算；全部出场后结束。
/// </summary>
public class CoreGirlGod
{
    List<R3GirlGodInfo> m_god_list;
    ObscuredInt m_index = 0;
    ObscuredFloat m_cd = 0f;

    public CoreGirlGod(List<R3GirlGodInfo> _list)
    {
        m_god_list = _list;
    }

    public bool IsFinish()
    {
        return m_god_list == null || m_index >= m_god_list.Count;
    }

    public int GetCurrentIndex()
    {
        return m_index;
    }

    public void SetCurrentIndex(int _index)
    {
        m_index = _index;
    }

    public int GetCurrentGodId()
    {
        if (IsFinish())
            return 0;
        // For example, id 12 at rank 3 gives row 12003.
        return m_god_list[m_index].id * 1000 + m_god_list[m_index].rank;
    }

    public int GetCurrentSkillId()
    {
        JDpetRank _rank = StaticDatar.G.m_petRank_dic[GetCurrentGodId()];
        return _rank.skill[0];
    }

    public float GetCD()
    {
        return m_cd;
    }

    public void SetCD(float _cd)
    {
        m_cd = _cd;
    }

    public float GetMaxCD()
    {
        if (IsFinish())
            return 1f;
        // A cd of 15000 gives 15 seconds; once the list is finished the value is 1.
        return StaticDatar.G.m_NSkill_dic[GetCurrentSkillId()].Coll[0].cd / 1000f;
    }

    public bool CanUse()
    {
        return !IsFinish() && m_cd <= 0f;
    }

    /// 出场：轮到下一位女武神并开始冷却
    public void Use()
    {
        m_index = m_index + 1;
        // The wait set here belongs to the valkyrie just reached, and after the last one it is 0.
        m_cd = IsFinish() ? 0f : GetMaxCD();
    }

    public void Update(float _dtime)
    {
        if (m_cd > 0f)
            m_cd = m_cd - _dtime;
    }
}
