/*
 * Switches the skill editor's effect panels. Awake binds one panel per effect type to its scene
 * object. Show opens the panel for the selected effect's type, and ShowSub opens a second panel
 * beside it for a child effect. At most one main and one sub panel are open; opening a panel
 * closes the one it replaces. RefreshData and Update are forwarded to both.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能编辑器的效果面板：每种效果类型一个编辑面板，Show 打开所选效果的面板，
/// ShowSub 打开一个子效果(如飞行物的特效)的面板，RefreshData 把打开的面板写回数据。
/// </summary>
public class SkillEffectMaker : MonoBehaviour
{
    public GameObject m_ani_go;
    public GameObject m_call_go;
    public GameObject m_damage_go;
    public GameObject m_fly_go;
    public GameObject m_fx_go;
    public GameObject m_ground_go;
    public GameObject m_move_go;
    public GameObject m_normal_go;
    public GameObject m_other_go;
    public GameObject m_saiya_go;
    public GameObject m_sound_go;
    public GameObject m_spe_go;

    /// <summary>
    /// Filled once in Awake. Show and ShowSub find nothing until Awake has run.
    /// </summary>
    Dictionary<NSkillEffectType, EditSkillEffect> m_edit_dic;
    /// <summary>
    /// The panel of the selected effect. m_current_sub is the panel of its child effect.
    /// </summary>
    EditSkillEffect m_current;
    EditSkillEffect m_current_sub;

    void Awake()
    {
        m_edit_dic = new Dictionary<NSkillEffectType, EditSkillEffect>();
        m_edit_dic[NSkillEffectType.ANI] = new EditSkillEffectAnimation(m_ani_go);
        m_edit_dic[NSkillEffectType.CALL] = new EditSkillEffectCall(m_call_go);
        m_edit_dic[NSkillEffectType.DAMAGE] = new EditSkillEffectDamage(m_damage_go);
        m_edit_dic[NSkillEffectType.FLY] = new EditSkillEffectFly(m_fly_go);
        m_edit_dic[NSkillEffectType.FX] = new EditSkillEffectFx(m_fx_go);
        m_edit_dic[NSkillEffectType.GROUND] = new EditSkillEffectGround(m_ground_go);
        m_edit_dic[NSkillEffectType.MOVE] = new EditSkillEffectMove(m_move_go);
        // The FLAG type is edited in the normal panel.
        m_edit_dic[NSkillEffectType.FLAG] = new EditSkillEffectNormal(m_normal_go);
        m_edit_dic[NSkillEffectType.OTHER] = new EditSkillEffectOther(m_other_go);
        m_edit_dic[NSkillEffectType.SAIYA] = new EditSkillEffectSaiya(m_saiya_go);
        m_edit_dic[NSkillEffectType.SE] = new EditSkillEffectSound(m_sound_go);
        m_edit_dic[NSkillEffectType.SPEC] = new EditSkillEffectSpe(m_spe_go);
    }

    EditSkillEffect Open(EditSkillEffect _old, SkillEffectInfo _info, NSkillEffectType _type)
    {
        // The old panel closes even when the new type has no usable panel, so the slot is left
        // empty rather than showing stale data.
        if (_old != null)
            _old.Close();
        EditSkillEffect _edit;
        // A missing dictionary, a type with no entry, or a panel whose object is unassigned all
        // give null.
        if (m_edit_dic == null || !m_edit_dic.TryGetValue(_type, out _edit) || _edit.GetGo() == null)
            return null;
        _edit.Show(_info);
        return _edit;
    }

    public void Show(SkillEffectInfo _info)
    {
        // The sub panel belongs to the previously selected effect, so it closes before the main
        // panel changes.
        if (m_current_sub != null)
        {
            m_current_sub.Close();
            m_current_sub = null;
        }
        // The panel type is derived from the effect's id, not passed in.
        m_current = Open(m_current, _info, R3SkillUtiliy.GetSkillEffectTypeById(_info.e));
    }

    public void ShowSub(SkillEffectInfo _info, NSkillEffectType _type)
    {
        m_current_sub = Open(m_current_sub, _info, _type);
    }

    public void RefreshData()
    {
        // The main panel writes back before the sub panel.
        if (m_current != null)
            m_current.RefreshData();
        if (m_current_sub != null)
            m_current_sub.RefreshData();
    }

    void Update()
    {
        if (m_current != null)
            m_current.Update();
        if (m_current_sub != null)
            m_current_sub.Update();
    }
}
