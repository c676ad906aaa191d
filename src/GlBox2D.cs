/*
 * Draws a rectangle outline lying flat in its local XZ plane, centered on the position and turned
 * by the rotation; the y component of the size is ignored.
 */
using UnityEngine;

public class GlBox2D : GlBase
{
    private Vector3 m_size;

    public GlBox2D(Vector3 _size)
    {
        m_size = _size;
    }

    public override void Render()
    {
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        //设置GL颜色
        GL.Color(m_color);

        Matrix4x4 m;
        m = new Matrix4x4();
        m.SetTRS(m_pos, m_rot, Vector3.one);

        GL.MultMatrix(m);

        // Four edges as vertex pairs for GL.LINES: a size of (2, _, 4) gives corners at x = ±1 and
        // z = ±2, at height 0 relative to the position.
        GL.Vertex3(-m_size.x * 0.5f, 0, -m_size.z * 0.5f);
        GL.Vertex3(-m_size.x * 0.5f, 0, m_size.z * 0.5f);

        GL.Vertex3(-m_size.x * 0.5f, 0, m_size.z * 0.5f);
        GL.Vertex3(m_size.x * 0.5f, 0, m_size.z * 0.5f);

        GL.Vertex3(m_size.x * 0.5f, 0, m_size.z * 0.5f);
        GL.Vertex3(m_size.x * 0.5f, 0, -m_size.z * 0.5f);

        GL.Vertex3(m_size.x * 0.5f, 0, -m_size.z * 0.5f);
        GL.Vertex3(-m_size.x * 0.5f, 0, -m_size.z * 0.5f);
        GL.End();
        GL.PopMatrix();
    }

}
