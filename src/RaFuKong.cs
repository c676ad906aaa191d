/*
 * Launches a sprite upward along a physics path. DoLogic locks the sprite's position and builds a
 * shot from the upward power. It registers that shot with PhyWorld. Update then samples the path
 * by elapsed time until the shot's finish time.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 扶空的意思是指受阻上升.
/// </summary>
public class RaFuKong : IAction
{
    public RaFuKong(int _id, float _power)
    {
        m_id = _id;
        m_power = _power;
    }

    public override void DoLogic()
    {
        m_cs = m_client_engine.GetSprite(m_id);
        // The lock stays in place for the whole flight and is released only in the final Update.
        m_cs.SetPosLock(true);
        m_dcis = PhyMath.make_dcis(Vector3.up * (float) m_power);
        // The path starts 0.1 units above the sprite's current position.
        m_dcis.init_pos = m_cs.GetPos() + new Vector3(0.0f, 0.1f, 0.0f);
        PhyWorld.get_single().fetch_a_shot(m_dcis);

        m_time = 0.0f;
    }

    public override void Update(float _dtime)
    {
        base.Update(_dtime);
        m_time += _dtime;
        if (m_time >= m_dcis.finish_time)
        {
            // On the last frame the sprite is set to the exact end point, not the sampled point of
            // an overshooting time.
            var dpos = PhyMath.plerp(m_dcis, m_dcis.finish_time);
            m_cs.GetGo().transform.position = dpos;
            m_cs.SetPosLock(false);
            m_finish = true;
        }
        else
        {
            var dpos = PhyMath.plerp(m_dcis, (float) m_time);
            m_cs.GetGo().transform.position = dpos;
        }
    }

    ObscuredInt m_id;
    ObscuredFloat m_power;
    ObscuredFloat m_time;
    DynCollInitStruct m_dcis;
    private ClientSprite m_cs;
}
