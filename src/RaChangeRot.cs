/*
 * Turns a sprite to face a direction at a given rotation speed, as a one-shot action.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 改变坐标朝向.
/// </summary>
public class RaChangeRot : IAction
{
    public RaChangeRot(int _id, Vector3 _dir, float _rot_speed)
    {
         m_id = _id;
         m_dir = _dir;
         m_speed = _rot_speed;
    }
    public override void DoLogic()
    {
        var csprite = m_client_engine.GetSprite(m_id);
        // The direction is turned into a rotation with LookRotation, and the sprite's SetRotate
        // does the turning.
        csprite.SetRotate(Quaternion.LookRotation(m_dir), m_speed);
        m_finish = true;
    }
    ObscuredInt m_id;
    Vector3 m_dir;
    ObscuredFloat m_speed;
}
