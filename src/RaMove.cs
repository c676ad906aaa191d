/*
 * Tells the sprite with id m_id to move to m_pos; when no sprite has that id the move is skipped
 * but the action still finishes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 移动到一点
public class RaMove : IAction
{
    ObscuredInt m_id;
    Vector3 m_pos;

    public RaMove(int _id, Vector3 _pos)
    {
        m_id = _id;
        m_pos = _pos;
    }

    public override void DoLogic()
    {
        ClientSprite _s = m_client_engine.GetSprite(m_id);
        if (_s != null)
            _s.Move(m_pos);
        m_finish = true;
    }
}
