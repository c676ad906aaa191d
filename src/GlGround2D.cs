/*
 * Draws a circle outline of the given radius in the local XZ plane as 36 straight segments, placed
 * and rotated by the base class values.
 */
using UnityEngine;

public class GlGround2D : GlBase
{
    private float m_radius;
    public GlGround2D(float _radius)
    {
        m_radius = _radius;
    }

    public void SetInfo(float _radius)
    {
        m_radius = _radius;
    }

    private const float mc_rad_indev_num = 36;
    /// <summary>
    /// 10 degrees per segment, in radians; angle 0 points along local +z because z uses cosine.
    /// </summary>
    private float m_rad_unit = 360 / mc_rad_indev_num * Mathf.Deg2Rad;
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

        for (int i = 0; i < mc_rad_indev_num; ++i)
        {
            Vector3 v3;
            v3 = new Vector3();
            v3.x = Mathf.Sin(m_rad_unit * i) * m_radius;
            v3.z = Mathf.Cos(m_rad_unit * i) * m_radius;
            GL.Vertex(v3);
            // Inner vertices are emitted twice so each ends one segment and starts the next; i = 0
            // emits once, and i = 35 adds the angle-0 point to close the loop, for 72 vertices and
            // 36 lines.
            if (i != 0 && i != 35)
            {
                GL.Vertex(v3);
            }
            if (i == 35)
            {
                GL.Vertex(v3);
                v3.x = Mathf.Sin(0) * m_radius;
                v3.z = Mathf.Cos(0) * m_radius;
                GL.Vertex(v3);
            }
        }
        GL.End();
        GL.PopMatrix();
    }
}
