/*
 * One row of the skill editor's timeline: it keeps its effect, labels it, and sizes and places its
 * bar.
 */
using UnityEngine;

/// <summary>
/// 技能编辑器时间轴上的一行：显示一个技能效果的说明、开始时间和长度。
/// </summary>
public class SkillEffectUnit : MonoBehaviour
{
    public UILabel m_name_label;
    public UISprite m_bar_sprite;

    SkillEffectInfo m_raw_info;

    public void Init(SkillEffectInfo _info)
    {
        m_raw_info = _info;
        // The label starts as the effect's description; SetInfo later replaces it.
        if (m_name_label != null)
            m_name_label.text = R3SkillUtiliy.GetSkillEffectInfoById(_info.e);
    }

    public SkillEffectInfo GetRawInfo()
    {
        return m_raw_info;
    }

    public void SetInfo(string _name, float _width, int _begin_ms)
    {
        // This overwrites the Init label. For example, "Fly" with 250 shows "Fly 250ms".
        if (m_name_label != null)
            m_name_label.text = _name + " " + _begin_ms + "ms";
        if (m_bar_sprite != null)
            m_bar_sprite.width = (int)_width;
    }

    public void SetPos(Vector3 _pos)
    {
        if (m_bar_sprite != null)
            m_bar_sprite.transform.localPosition = _pos;
    }
}
