/*
 * Draws GL debug outlines after the camera renders, used to preview skill areas. Shapes live in
 * two lists: m_element_list holds shapes added and removed through Push and Remove, while
 * m_base_list holds numbered slots that the Show methods overwrite and the Close methods set to
 * null. RefreshAreaShow turns skill area data into one or two slot shapes around the hero or its
 * target. OnPostRender draws every list entry each frame with a shared line material.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// GlPrimitive Drawer
/// </summary>
public class GlMgr : MonoBehaviour
{
    static GlMgr m_single;

    public static GlMgr GetSingle()
    {
        if (m_single == null)
        {
            // Looked up in the scene once and cached; the result stays null if no GlMgr exists.
            m_single = GameObject.FindObjectOfType<GlMgr>();
        }
        return m_single;
    }

    public void Push(GlBase _base)
    {
        m_element_list.Add(_base);
    }

    public void Remove(GlBase _base)
    {
        m_element_list.Remove(_base);
    }

    private List<GlBase> m_element_list = new List<GlBase>();
    private List<GlBase> m_base_list = new List<GlBase>();
    // Material used to draw our lines
    static Material lineMaterial;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Unity calls OnPostRender only on a component attached to a camera, after that camera
    /// renders.
    /// </summary>
    void OnPostRender()
    {
        // The material is static and made on first use, so all instances share one.
        CreateLineMaterial();
        // Set our shader to be used
        lineMaterial.SetPass(0);

        for (int i = 0; i < m_element_list.Count; ++i)
        {
            m_element_list[i].Render();
        }

        for (int i = 0; i < m_base_list.Count; ++i)
        {
            // A null slot means that preview is closed.
            if (m_base_list[i] != null)
            {
                m_base_list[i].Render();
            }
        }
    }

    static void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material(Shader.Find("Unlit/GlLine"));
        }
    }

    /// <summary>
    /// Replaces slot i, which must already exist; RefreshAreaShow seeds three slots before any Show
    /// call it makes.
    /// </summary>
    public void ShowGround(Vector3 _pos, float _radius, int i = 0)
    {
        GlGround2D gl = new GlGround2D(_radius);
        gl.SetPos(_pos);
        m_base_list[i] = gl;
    }

    public void CloseAll()
    {
        // Keeps the slot count and only clears each entry.
        for (int i = 0; i < m_base_list.Count; ++i)
        {
            m_base_list[i] = null;
        }
    }

    public void CloseBase(int _index = 0)
    {
        m_base_list[_index] = null;
    }

    public void ShowBox(Vector3 _pos, Quaternion _rot, Vector3 _size, int i = 0)
    {
        GlBox2D gl = new GlBox2D(_size);
        gl.SetPos(_pos);
        gl.SetRot(_rot);
        m_base_list[i] = gl;
    }

    public void ShowShanxing(Vector3 _pos, Quaternion _rot, float _radius, float _deg, int i = 0)
    {
        GlShanXing2D gl = new GlShanXing2D(_radius, _deg);
        gl.SetPos(_pos);
        gl.SetRot(_rot);
        m_base_list[i] = gl;
    }

    public void RefreshAreaShow(int _area, List<int> _area_arg, List<int> _origin_offset, int i = 0)
    {
        SkillTargetInfo _tai = new SkillTargetInfo();
        _tai.area = _area;
        _tai.area_arg = _area_arg;
        _tai.origin_offset = _origin_offset;
        RefreshAreaShow(_tai, i);
    }

    public void RefreshAreaShow(SkillTargetInfo _tai, int i = 0)
    {
        // Every refresh closes all slots first, so a call with i = 1 also clears slot 0.
        CloseAll();
        //base init
        if (m_base_list.Count == 0)
        {
            m_base_list.Add(null);
            m_base_list.Add(null);
            m_base_list.Add(null);
        }

        // Offsets always follow the hero's own right and forward axes, even when the shape centers
        // on the target.
        Transform trans = SkillMaker.GetSingle().GetSelf().GetGo().transform;
        Vector3 v3 = Vector3.zero;
        switch ((SkillAreaType)_tai.area)
        {
            case SkillAreaType.YUANXING:
                // area_arg[0] picks the anchor: the hero for SELF, the target otherwise.
                // origin_offset is in hundredths of a unit, so (50, 200) moves 0.5 right and 2
                // forward.
                SkillPointType _sp = (SkillPointType)_tai.area_arg[0];
                switch (_sp)
                {
                    case SkillPointType.SELF:
                        v3 = SkillMaker.GetSingle().GetSelf().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;
                        break;
                    default:
                        v3 = SkillMaker.GetSingle().GetTarget().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;
                        break;
                }
                // The radius is also in hundredths: an area_arg[1] of 300 draws a 3-unit circle.
                ShowGround(v3, _tai.area_arg[1] * 0.01f, i);
                break;
            case SkillAreaType.HUANXING:
                _sp = (SkillPointType)_tai.area_arg[0];
                switch (_sp)
                {
                    case SkillPointType.SELF:
                        v3 = SkillMaker.GetSingle().GetSelf().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;
                        break;
                    default:
                        v3 = SkillMaker.GetSingle().GetTarget().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;
                        break;
                }
                ShowGround(v3, _tai.area_arg[1] * 0.01f, i);
                // A ring is two circles in slots i and i + 1, with inner radius area_arg[1] and
                // outer radius area_arg[1] + area_arg[2]; values of 200 and 100 give radii 2 and
                // 3.
                ShowGround(v3, (_tai.area_arg[1] + _tai.area_arg[2]) * 0.01f, i + 1);
                break;
            case SkillAreaType.SHANXING:
                _sp = (SkillPointType)_tai.area_arg[0];
                switch (_sp)
                {
                    case SkillPointType.SELF:
                        v3 = SkillMaker.GetSingle().GetSelf().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;
                        break;
                    default:
                        v3 = SkillMaker.GetSingle().GetTarget().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;
                        break;
                }

                // The sector radius is scaled by 0.01, area_arg[2] is passed unscaled, and the
                // shape faces along the hero's rotation.
                ShowShanxing(
                        v3,
                        SkillMaker.GetSingle().GetSelf().GetGo().transform.rotation,
                        _tai.area_arg[1] * 0.01f,
                        _tai.area_arg[2],
                        i
                    );
                break;
            case SkillAreaType.JUXING:
                // The rectangle always centers on the hero and ignores area_arg[0]; its width is
                // area_arg[1] and its depth area_arg[2], both in hundredths.
                v3 = SkillMaker.GetSingle().GetSelf().GetPos() + trans.right * _tai.origin_offset[0] * 0.01f + trans.forward * _tai.origin_offset[1] * 0.01f;

                ShowBox(
                    v3,
                    SkillMaker.GetSingle().GetSelf().GetGo().transform.rotation,
                    new Vector3(_tai.area_arg[1] * 0.01f, 0f, _tai.area_arg[2] * 0.01f),
                    i
                );
                break;
        }

        // Only a shape written through i = 1 turns blue; the outer ring of a call with i = 0 also
        // lands in slot 1 but keeps the default green.
        if(i == 1 )
        {
            if(m_base_list[i] != null)
            {
                m_base_list[i].SetColor(Color.blue);
            }
        }
    }
}
