/*
 * Cancels a sprite's skill in one step. It removes that skill's effects made by the sprite,
 * releases the movement animation lock, and stops quick sound effects if the local player is
 * within 18 units.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RaCancelSkill : IAction
{
    public RaCancelSkill(int _id,int _skill_id)
    {
        m_id = _id;
        m_skill_id = _skill_id;
    }

    public override void DoLogic()
    {
        FxMgr.GetSingle().RemoveFxByMakderAndSkill(m_id,m_skill_id);
        m_client_engine.GetSprite(m_id).SwitchMoveAniLock(false);

        Vector3 pos = m_client_engine.GetSprite(m_id).GetPos();
        // The null check covers the case with no local player, in which the sound is left playing.
        if (m_client_engine.GetSelf() != null &&
            Vector3.Distance(m_client_engine.GetSelf().GetPos(), pos) < 18.0f)
        {
            SoundMgr.GetSingle().StopSeQuick();
        }
        m_finish = true;
    }

    private ObscuredInt m_id;
    private ObscuredInt m_skill_id;
}
