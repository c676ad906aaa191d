/*
 * Points a sprite at a target and starts its looping run animation, then finishes at once.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 立刻接近某个actor.
/// </summary>
public class RaCloseTo : IAction
{
    public RaCloseTo(int _id, int _target_id)
    {
        m_id = _id;
        m_target_id = _target_id;
    }

    public override void DoLogic()
    {
        var csprite = m_client_engine.GetSprite(m_id);
        var target = m_client_engine.GetSprite(m_target_id);
        // The action neither moves the sprite nor follows the target over time.
        csprite.LookAt(target, 360);
        csprite.PlayAni("Run",true,false,false,false,null);
        m_finish = true;
    }

    ObscuredInt m_id;
    ObscuredInt m_target_id;
}
