/*
 * Throws a sprite along a physics trajectory. The constructor builds the shot from a scaled and
 * randomized power. Update then moves the sprite's object to the trajectory point for the elapsed
 * time until the shot's finish time.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class IcsFlyOut : IcsEffect
{
    ObscuredFloat m_time;
    DynCollInitStruct m_dcis;
    ObscuredBool m_finish = false;

    public IcsFlyOut(ClientSprite _cs, Vector3 _power) :
        base(_cs)
    {
        // The power is cut to a tenth, then multiplied by a random factor from 1 to 1.3.
        m_dcis = PhyMath.make_dcis(_power * 0.1f * Random.Range(1f, 1.3f));
        m_dcis.init_pos = _cs.GetPos() + new Vector3(0, 0.1f, 0);
        PhyWorld.get_single().fetch_a_shot(m_dcis);
        m_time = 0f;
        // If navigation reports the landing point unreachable, the effect ends on its first Update
        // without moving the sprite.
        if (!NavHelper.GetSingle().CanMove(null, _cs.GetPos(), m_dcis.hit_pos, false))
        {
            m_finish = true;
        }
        else
        {
            m_finish = false;
        }

    }

    public override bool Update(float _dtime)
    {
        if (m_finish)
            return true;

        m_time += _dtime;
        if (m_time >= m_dcis.finish_time)
        {
            Vector3 pos = PhyMath.plerp(m_dcis, m_dcis.finish_time);

            if (m_cs != null && m_cs.GetGo() != null)
            {
                m_cs.GetGo().transform.position = pos;
            }

            m_finish = true;
            return true;
        }

        Vector3 cur_pos = PhyMath.plerp(m_dcis, m_time);
        if (m_cs != null && m_cs.GetGo() != null)
        {
            m_cs.GetGo().transform.position = cur_pos;
        }

        return false;
    }

    public override void Finish()
    {
    }

}
