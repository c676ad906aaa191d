/*
 * A battlefield resource that follows its carrier. TakeRes sets or clears the carrier, Update
 * copies the carrier's position each frame, and a carrier at zero hp drops it back at its spawn
 * point.
 */
using System.Collections.Generic;
using UnityEngine;

// 战场资源：被拾取后跟随拾取者
public class CpZcres : CoreProp
{
    public enum State
    {
        NORMAL,
        TAKEN,
    }

    State m_state = State.NORMAL;
    CoreSprite m_owner;
    Vector3 m_born_pos;

    public CpZcres(int _id, MmProp _mp) : base(_id, _mp)
    {
        // The spawn point is kept for the drop.
        m_born_pos = m_pos;
    }

    public override void Update(float _dtime, List<IAction> _list)
    {
        if (m_owner == null)
            return;
        if (m_owner.GetHp() <= 0)
        {
            TakeRes(null);
            return;
        }
        m_pos = m_owner.GetPos();
    }

    public void TakeRes(CoreSprite _cs)
    {
        m_owner = _cs;
        m_state = _cs == null ? State.NORMAL : State.TAKEN;
        if (_cs == null)
            m_pos = m_born_pos;
    }

    public new Vector3 GetPos() { return m_pos; }
    public State GetState() { return m_state; }
}
