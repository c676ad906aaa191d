/*
 * Swaps a material onto a sprite for a set time. It pushes the material in DoLogic and pops the
 * same material name once the timer reaches zero.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 换材质
/// </summary>
public class RaChangeMat : IAction
{
    public RaChangeMat(int _id, string _mat, float _time)
    {
        m_id = _id;
        m_mat = _mat;
        m_tick = _time;
    }

    public override void DoLogic()
    {
        m_client_engine.GetSprite(m_id).PushMat(m_mat); 
    }

    public override void Update(float _dtime)
    {
        m_tick -= _dtime;
        if (m_tick<=0.0f)
        {
            // The same material string is popped that was pushed, so the sprite's stack stays
            // balanced.
            m_client_engine.GetSprite(m_id).PopMat(m_mat);
            m_finish = true;
        }
    }

    private ObscuredInt m_id;
    private string m_mat;
    private ObscuredFloat m_tick;
}
