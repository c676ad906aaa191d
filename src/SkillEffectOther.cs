/*
 * Applies one-shot skill effects. Begin resolves a sprite id from the table's target type, then
 * acts on the effect's otype. Most types append an Ra action built from the string args to _list;
 * JIN_GU pushes a circle record onto every sprite, and ADD_TALENT_SKILL gives the caster a talent
 * skill. The effect finishes inside Begin, so LogicUpdate is empty. SkillEffectJinGu is the
 * per-sprite record whose CanGo tests a position against that circle.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillEffectOther : SkillEffect
{

    JDNSkillEffectOther m_effect_data;
    /// <summary>
    /// Used only by GetProgress. BuildCost sets it equal to the cost so progress reads 0, and Begin
    /// sets it to 0 so progress reads 1.
    /// </summary>
    ObscuredFloat m_life = -1;


    public SkillEffectOther(SkillEffectInfo _info, int _lv) : base(_info, _lv)
    {
        m_effect_data = StaticDatar.G.m_NSkillEffectOther_dic[_info.e];
        
    }

    public override void Begin(List<IAction> _list)
    {        
        int _sprite_id = 0;
        // Any target type other than SELF falls through to m_current_target.
        switch ((SKillTargetType)m_effect_data.target)
        {
            case SKillTargetType.SELF: _sprite_id = m_self.GetID(); break;
            case SKillTargetType.TARGET:
            default: _sprite_id = m_current_target.GetID(); break;
        }
        switch ((SeOtherType)m_effect_data.otype)
        {
            case SeOtherType.SCREEN_SHAKE:
                {
                    // Args are parsed with int.Parse, so a non-numeric arg throws a
                    // FormatException. As a scaling example, "50" becomes 0.5 where scaled by 0.01
                    // and 0.05 where scaled by 0.001.
                    RaScreenShake _ra = new RaScreenShake(m_self.GetID(), int.Parse(m_effect_data.arg[0]) * 0.01f, int.Parse(m_effect_data.arg[1]) * 0.01f, int.Parse(m_effect_data.arg[2])*0.001f, (SeEffectPlayerMode)(int.Parse(m_effect_data.arg[3])));
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.CAMERA_SUOJIN:
                {
                    RaCameraSuojin _ra = new RaCameraSuojin(m_self.GetID(), int.Parse(m_effect_data.arg[0]) * 0.01f, int.Parse(m_effect_data.arg[1]) * 0.001f, int.Parse(m_effect_data.arg[2]) * 0.001f, int.Parse(m_effect_data.arg[3]) * 0.001f, (SeEffectPlayerMode)(int.Parse(m_effect_data.arg[4])));
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.FU_KONG:
                {
                    RaFuKong _ra = new RaFuKong(_sprite_id, int.Parse(m_effect_data.arg[0]));
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.CAI_YING:
                {
                    string _chai_ying_effect_name = m_effect_data.arg[1];
                    // A null or empty name falls back to a fixed default effect name.
                    if (string.IsNullOrEmpty(_chai_ying_effect_name))
                    {
                        _chai_ying_effect_name = "Hero_Status_Haste";
                    }
                    RaCaiYing _ra = new RaCaiYing(_sprite_id, int.Parse(m_effect_data.arg[0]) * 0.001f, 0.1f, _chai_ying_effect_name);                    
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.HIDE:
                {
                    RaHide _ra = new RaHide(_sprite_id);
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.SHOW:
                {
                    RaShow _ra = new RaShow(_sprite_id);
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.CHANGE_MAT:
                {
                    RaChangeMat _ra = new RaChangeMat(_sprite_id, m_effect_data.arg[0], int.Parse(m_effect_data.arg[1]) * 0.001f);
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.CALL_NV_WUSHENG:
                {
                    // Note the argument order: arg[6] is parsed as a float and passed before
                    // arg[5], which is parsed as an int.
                    RaCallNvWuShen _ra = new RaCallNvWuShen(_sprite_id, int.Parse(m_effect_data.arg[0]), m_effect_data.arg[1], new Vector3(float.Parse(m_effect_data.arg[2]), float.Parse(m_effect_data.arg[3]), float.Parse(m_effect_data.arg[4])), float.Parse(m_effect_data.arg[6]), int.Parse(m_effect_data.arg[5]));                    
                    _list.Add(_ra);
                }                
                break;
            case SeOtherType.JIN_GU:
                {
                    // Every sprite, the caster included, gets its own record. The center is the
                    // caster's position at cast time, and is_in records whether the sprite was
                    // strictly within the radius at that moment.
                    for (int i = 0; i < m_core_engine.GetSpriteList().Count; ++i)
                    {
                        CoreSprite _sprite = m_core_engine.GetSpriteList()[i];
                        SkillEffectJinGu _je = new SkillEffectJinGu();
                        _je.tick = int.Parse(m_effect_data.arg[0]) * 0.001f;
                        _je.raidus = int.Parse(m_effect_data.arg[1]) * 0.01f;
                        _je.is_in = Vector3.Distance(_sprite.GetPos(), m_self.GetPos()) < _je.raidus;
                        _je.center = m_self.GetPos();
                        _sprite.PushJinGu(_je);
                    }                    
                }
                break;
            case SeOtherType.GUAN_DENG:
                {
                    RaGuanDeng _ra = new RaGuanDeng(int.Parse(m_effect_data.arg[0]) == 1, m_effect_data.arg[1]);
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.HIGH_CAMERA:
                { 
                    RaHighCamera _ra = new RaHighCamera(float.Parse(m_effect_data.arg[0]));
                    _list.Add(_ra);
                }
                break;
            case SeOtherType.ADD_TALENT_SKILL:
                {
                    m_self.AddTalentSkill(int.Parse(m_effect_data.arg[0]));
                }
                break;
        }
        // Finishing inside Begin means this effect never waits on LogicUpdate.
        m_life = 0f;
        m_finish = true;
    }

	public override void LogicUpdate (float _dtime, List<IAction> _list)
	{

	}
	
	public override void BuildCost ()
	{
        // Sets life equal to the cost, so GetProgress reads 0 until Begin runs.
        m_cost_time = 0.2f;
        m_life = m_cost_time;
	}
	
	public override float GetProgress ()
	{
        return 1 - m_life / m_cost_time;
	}

}

/// <summary>
/// Circle record pushed onto each sprite by the JIN_GU case. Its tick holds arg[0] scaled by 0.001.
/// </summary>
public class SkillEffectJinGu
{
    public Vector3 center;
    public ObscuredFloat raidus;
    public ObscuredBool is_in;
    public ObscuredFloat tick;

    /// <summary>
    /// Keeps a sprite of radius _r on the side of the circle it started on. If it started inside,
    /// its whole body must stay strictly within: raidus 5 and _r 0.5 allow distances under 4.5. If
    /// it started outside, the distance must exceed 5.5.
    /// </summary>
    public bool CanGo(Vector3 _target, float _r)
    {
        float _dis = Vector3.Distance(_target, center);
        if (is_in)
        {
            return _dis < raidus - _r;
        }
        else
        {
            return _dis > raidus + _r;
        }
    }
}
