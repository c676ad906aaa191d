/*
 * A capture tower. Each Update counts the living sprites inside its radius, split by team. It then
 * moves a capture value between -1 and 1 toward the larger side, and reaching either end gives
 * that side the tower.
 */
using System.Collections.Generic;
using UnityEngine;

// 据点塔：范围内人多的一方推进占领度，满则归其所有
public class CpTower : CoreProp
{
    public enum State
    {
        LEFT,
        CENTER,
        RIGHT,
    }

    const float mc_speed = 0.1f;
    State m_state = State.CENTER;
    /// <summary>
    /// Capture progress, clamped to [-1, 1]. It moves toward -1 while team-true sprites (counted as
    /// left) outnumber the others, and toward 1 the other way.
    /// </summary>
    float m_flags = 0f;

    public CpTower(int _id, MmProp _mp) : base(_id, _mp)
    {
    }

    public override void Update(float _dtime, List<IAction> _list)
    {
        if (m_core_engine == null)
            return;
        int left = 0, right = 0;
        List<CoreSprite> list = m_core_engine.GetSpriteList();
        for (int i = 0; i < list.Count; i++)
        {
            CoreSprite cs = list[i];
            if (cs.GetHp() <= 0 || Vector3.Distance(cs.GetPos(), m_pos) > m_radius)
                continue;
            if (cs.GetTeam())
                left++;
            else
                right++;
        }
        // A tie, including an empty area, freezes progress where it is.
        if (left == right)
            return;
        // The rate is fixed, so the size of the majority doesn't matter. Going from 0 to full
        // takes 10 seconds, and one 0.5 s frame with 3 left against 1 right subtracts 0.05.
        m_flags = Mathf.Clamp(m_flags + (left > right ? -1 : 1) * mc_speed * _dtime, -1f, 1f);
        if (m_flags <= -1f)
            m_state = State.LEFT;
        else if (m_flags >= 1f)
            m_state = State.RIGHT;
        else if (Mathf.Abs(m_flags) < 0.01f)
            m_state = State.CENTER;
    }

    public float GetFlags() { return m_flags; }
    public State GetState() { return m_state; }
}
