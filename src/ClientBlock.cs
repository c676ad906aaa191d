/*
 * Turns a prop into a solid block that reacts to hits. The constructor sizes a box collider from
 * the prop's data and collects the materials that support a hurt color. Hurt starts a short flash
 * that Update fades out frame by frame. Dead starts a one-second countdown, and when it runs out
 * Update calls Release to destroy the collected materials and the object.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ClientBlock : ClientProp
{
	private List<Material> m_mat_list;
    /// <summary>
    /// A tick of -1 means no countdown is running, since Update only acts on a tick above zero.
    /// </summary>
    private ObscuredFloat m_dead_tick = -1.0f;
    private ObscuredFloat m_hurt_tick = -1.0f;
    //受击闪白的总时间
    private ObscuredFloat mc_hurt_time = 0.5f;
    private Color m_hurt_color = new Color(0.8f, 0.8f, 0.8f);

    private Color m_current_color = new Color(0.0f, 0.0f, 0.0f);
    public ClientBlock(CoreProp _cp)
        : base(_cp)
    {
        BoxCollider bc = m_go.GetComponent<BoxCollider>();
        if (bc == null)
        {
            bc = m_go.AddComponent<BoxCollider>();
        }
        // The collider's center and size come from the MmProp's box values; an existing
        // BoxCollider is reused rather than duplicated.
        bc.center = _cp.GetMmProp().m_box_pos;
        bc.size = _cp.GetMmProp().m_box_size;
        m_go.layer = LayerMask.NameToLayer("AirWall");

        m_mat_list = new List<Material>();
        Renderer[] renders = m_go.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renders)
        {
            // Only renderers whose shared material has a _HurtColor property take part. Reading
            // render.material gives that renderer its own material instance, which is why Release
            // destroys each collected material.
            if (render.sharedMaterial != null && render.sharedMaterial.HasProperty("_HurtColor"))
            {
                m_mat_list.Add(render.material);
                render.material.EnableKeyword("_LIGHT_TEX_ON");
            }
        }
    }

    public override void Release()
    {
        for (int i = 0; i < m_mat_list.Count; ++i)
        {
            UnityEngine.Object.Destroy(m_mat_list[i]);
        }
        m_mat_list.Clear();
        UnityEngine.Object.Destroy(m_go);
    }

    public override void Update(float _dtime)
    {
        if (m_dead_tick > 0.0f)
        {
            // The countdown runs once: reaching zero resets it to -1 before Release, so it cannot
            // fire again on later frames.
            m_dead_tick -= _dtime;
            if(m_dead_tick <= 0.0f)
            {
                m_dead_tick = -1.0f;
                Release();
            }
        }

        if (m_hurt_tick > 0.0f)
        {
            // The lerp factor reduces to m_hurt_tick / mc_hurt_time, so the color fades from
            // m_hurt_color to black. For example, with 0.5 s in total and 0.25 s left, the factor
            // is 0.5 and the color is (0.4, 0.4, 0.4).
            m_hurt_tick -= _dtime;
            if (m_hurt_tick <= 0.0f)
            {
                m_hurt_tick = -1.0f;
                // When the flash ends the keyword is switched off instead of leaving a black hurt
                // color set.
                for (int i = 0; i < m_mat_list.Count; ++i)
                {
                    m_mat_list[i].DisableKeyword("_HURT_EFFECT_ON");
                }
            }
            else
            {
                //获得现在的颜色
                m_current_color = Color.Lerp(Color.black, m_hurt_color, 1.0f - ((float)mc_hurt_time - (float)m_hurt_tick) / (float)mc_hurt_time);
                for (int i = 0; i < m_mat_list.Count; ++i)
                {
                    m_mat_list[i].SetColor("_HurtColor", m_current_color);
                }
            }
        }
    }

    public override void Hurt()
    {
        // 被攻击效果 start
        m_hurt_tick = mc_hurt_time;
        m_current_color = Color.black;
        for (int i = 0; i < m_mat_list.Count; ++i)
        {
            m_mat_list[i].EnableKeyword("_HURT_EFFECT_ON");
            m_mat_list[i].SetColor("_HurtColor", m_current_color);
        }
        // 被攻击效果 end
    }

    public override void Dead()
    {
        m_dead_tick = 1.0f;
    }
}
