/*
 * Sets the main camera base node's local height to m_height while keeping its local x and z, and
 * finishes in the same call even without a base node.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 抬高镜头
public class RaHighCamera : IAction
{
    ObscuredFloat m_height;

    public RaHighCamera(float _height)
    {
        m_height = _height;
    }

    public override void DoLogic()
    {
        Transform _base = MainCamera.GetSingle().mBaseNode;
        if (_base != null)
            _base.localPosition = new Vector3(_base.localPosition.x, m_height, _base.localPosition.z);
        m_finish = true;
    }
}
