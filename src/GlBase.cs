/*
 * Shared position, rotation and color for immediate-mode GL outline shapes, which each subclass
 * applies when Render runs.
 */
using UnityEngine;

public abstract class GlBase
{
    public abstract void Render();
    public void SetPos(Vector3 _pos)
    {
        m_pos = _pos;
    }
    public void SetRot(Quaternion _rot)
    {
        m_rot = _rot;
    }
    public void SetColor(Color _color)
    {
        m_color = _color;
    }
    protected Vector3 m_pos = Vector3.zero;
    protected Quaternion m_rot = Quaternion.identity;
    protected Color m_color = Color.green;
}
