/*
 * A sync message that makes an AI sprite cast a skill, sent as "type|random
 * index|id|skill|target|x,z|x,z". The int constructor captures the random generator's current
 * index. It also rounds position and forward to one decimal, the precision GetStrFromeVec3 writes,
 * so sender and receiver hold the same x and z. DoLogic replays that index, corrects large drift,
 * builds the skill from static data and casts it. Reback cancels the skill and restores the
 * recorded position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmAiUseSkill : IDriveMsg
{
    /// <summary>
    /// 这里的协议里面有一个对应的随机数，是在释放技能的时候用到的，
    /// 在执行是，set一下。
    /// 由于一个技能中的随机为保证统一结果，都会执行同一个
    /// 但是在没有创建完全部怪物的时候，就会失去同步，所以都使用技能里面的
    /// 这里记录第一个执行的作为记录
    /// </summary>
    private ObscuredInt m_rindex;
    //当前执行怪物ID
    private ObscuredInt m_id;
    //技能ID
    private ObscuredInt m_skill_id;
    //瞄准ID（目标ID）
    private ObscuredInt m_target_id;
    //位置
    private Vector3 m_pos;
    //方向
    private Vector3 m_forward;
    //记录释放技能时位置，当位置和目标相差比较大时，回退.
    private Vector3 m_pos_record;
    public DmAiUseSkill(string _msg)
    {
        m_type = DriveMsgType.AI_USE_SKILL;
        string[] _txt_list = _msg.Split('|');         
        m_rindex = int.Parse(_txt_list[1]);
        m_id = int.Parse(_txt_list[2]);
        m_skill_id = int.Parse(_txt_list[3]);
        m_target_id = int.Parse(_txt_list[4]);
        m_pos = R3SkillUtiliy.GetVec3FromStr(_txt_list[5]);
        m_forward = R3SkillUtiliy.GetVec3FromStr(_txt_list[6]);
    }

    public DmAiUseSkill(int _id, int _skill_id, int _target_id, Vector3 _pos,Vector3 _for,ClientEngine _ce)
    {
        m_type = DriveMsgType.AI_USE_SKILL;
        m_rindex = DRandomer.Single().GetIndex();
        m_id = _id;
        m_skill_id = _skill_id;
        m_target_id = _target_id;
        _pos.x = float.Parse(_pos.x.ToString("0.0"));
        _pos.y = float.Parse(_pos.y.ToString("0.0"));
        _pos.z = float.Parse(_pos.z.ToString("0.0"));
        _for.x = float.Parse(_for.x.ToString("0.0"));
        _for.y = float.Parse(_for.y.ToString("0.0"));
        _for.z = float.Parse(_for.z.ToString("0.0"));
        m_pos = _pos;
        m_forward = _for;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|"
             + m_rindex.ToString()+ "|" 
            + m_id.ToString() + "|" 
            + m_skill_id.ToString() + "|" 
            + m_target_id.ToString() + "|" 
            + R3SkillUtiliy.GetStrFromeVec3(m_pos) + "|"
            + R3SkillUtiliy.GetStrFromeVec3(m_forward);
    }

    public override List<IAction> DoLogic()
    {

        // This is set before any skill code runs, so its random draws start from the sender's
        // index.
        DRandomer.Single().SetIndex(m_rindex);

        List<IAction> _runList = new List<IAction>();
        CoreSprite _cp = m_core_engine.GetSprite(m_id);

        if (_cp == null)
        {
            return null;
        }

        // The position is recorded before the correction below, so Reback returns the sprite to
        // where it actually was, not to the sent position.
        m_pos_record = _cp.GetPos();

        // Only a drift of more than 2 units is corrected. For example, a sprite at (3,0,0) with
        // m_pos (0,0,0) is moved, while one at (1.5,0,0) is left in place.
        if (Vector3.Distance(m_pos, m_pos_record) > 2)
        {
            _cp.SetPos(m_pos);
        }

        _cp.SetFoward(m_forward);

        R3FightSkillInfo _temp = new R3FightSkillInfo();
        _temp.id = m_skill_id;
        _temp.fw = 0;
        _temp.lv = 0;

        // The skill data is looked up by id, and the first entry of its Coll list is used to build
        // the CoreSkill.
        JDNSkill _js = StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(m_skill_id) ? StaticDatar.GetSingle().m_NSkill_dic[m_skill_id] : null;

        CoreSkill _cs = new CoreSkill(_temp, _js.Coll.First(), _cp);

        JDNSkillSub _subM = _cs.GetRawdata();

        // A target id of -1 means no target. Otherwise the skill is cast only if that sprite
        // exists and has more than 0 HP; if not, the empty list returns and UseSkill is skipped.
        if (m_target_id != -1)
        {
            CoreSprite _tp = m_core_engine.GetSprite(m_target_id);

            if (_tp != null && _tp.GetHp() > 0)
            {
                _cp.SetTarget(_tp);
                m_core_engine.TakeSkill(_cp, _tp,_cs, 0, _runList,true);
                _runList.Add(new RaUseSkill(m_id, m_skill_id, m_target_id, m_pos, m_forward));
            }
            else return _runList;
        }
        else 
        {
            _cp.SetTarget(null);
            m_core_engine.TakeSkill(_cp, null, _cs, 0, _runList,true);
            _runList.Add(new RaUseSkill(m_id, m_skill_id, -1, m_pos, m_forward));
        }
        _cp.UseSkill(m_skill_id, _cs.GetMaxCD(), 0, _subM, _runList);
        return _runList;
    }

    public override List<IAction> Reback(float _time)
    {
        Debug.LogWarning("Ai UseSkill Back!");
        List<IAction> runList = new List<IAction>();
        CoreSprite _cp = m_core_engine.GetSprite(m_id);
        if (_cp == null)
        {
            return runList;
        }
        // Cancel adds its actions to runList. Unlike DoLogic, a missing sprite yields an empty
        // list here, not null.
        m_core_engine.GetSkillPlayer().Cancel(_cp, runList,true);
        _cp.RebackPos(m_pos_record);
        return runList;
    }
}
