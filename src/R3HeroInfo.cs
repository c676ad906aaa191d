using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A fighter as a fight starts with it: a player's hero (uid, class row, attribute rows
/// [flat, percent] from the server or the role) or a monster of the monster table, with its side,
/// place, level, skills and valkyries. GetAtt gives the final combat attributes AttHelper works
/// out from the rows, the class's main attribute and the level.
/// </summary>
public class R3HeroInfo
{
    /// <summary>
    /// The sprite kinds the fight pages compare m_type with.
    /// </summary>
    public static class TYPE
    {
        public const SpriteType Self = SpriteType.SELF;
    }

    public int id;
    public int sid;
    public string uid = string.Empty;
    public string name = string.Empty;
    public string server = string.Empty;
    public string clubName = string.Empty;
    public int level = 1;
    public int jx;
    public int head_frame;
    public int model_id;
    public float ioe;
    public bool show_ani;
    public int init_mp;
    public int max_mp = 100;
    public float exp_offset;
    public int wave_id;
    public MonsterBornType born_type;
    public bool is_robot;
    public bool ai_control;
    public bool team;
    public Vector3 position;
    public Quaternion rotate = Quaternion.identity;
    public SpriteType m_type = SpriteType.TEAMMATE;
    public SpriteTag tag;
    /// <summary>
    /// Milliseconds between the AI's decisions, set when God hands out its behaviour tree.
    /// </summary>
    public float ai_react_time;
    public JDNClass jd;
    public JDMonster monster;
    public WingInfo wing;
    public List<int> equip_list = new List<int>();
    public List<R3FightSkillInfo> skill_list = new List<R3FightSkillInfo>();
    public List<R3GirlGodInfo> god_list = new List<R3GirlGodInfo>();

    private List<List<ObscuredInt>> m_atts = new List<List<ObscuredInt>>();
    private List<ObscuredInt> m_final;

    /// <summary>
    /// A player's hero: its class and its attribute rows.
    /// </summary>
    public R3HeroInfo(string _uid, JDNClass _class, List<List<int>> _attr)
    {
        uid = _uid;
        jd = _class;
        sid = _class.id;
        model_id = _class.model;
        name = _class.name;
        // 英雄的视野：AI 操控时(机器人、天梯对手)靠它发现敌人，同新手战斗的队友
        ioe = 10;
        SetAtts(_attr);
    }

    /// <summary>
    /// A monster of the monster table, its attributes grown to the level: the player's level,
    /// raised by the area's level above 1.
    /// </summary>
    public R3HeroInfo(JDMonster _monster, int _area_level = 1, int _player_lv = 1)
    {
        InitMonster(_monster, _player_lv + Mathf.Max(0, _area_level - 1));
    }

    /// <summary>
    /// The monster a map's monster node places.
    /// </summary>
    public R3HeroInfo(MmMonsterNode _node, int _area_level, int _player_lv)
        : this(StaticDatar.G.m_Monster_dic[_node.id], _area_level, _player_lv)
    {
        born_type = _node.born_type;
        if (_node.isBoss)
        {
            m_type = SpriteType.BOSS;
        }
    }

    void InitMonster(JDMonster _monster, int _level)
    {
        monster = _monster;
        sid = _monster.id;
        name = _monster.name;
        model_id = _monster.model;
        ioe = _monster.ioe;
        show_ani = !string.IsNullOrEmpty(_monster.show_ani);
        level = _level;
        m_type = SpriteType.MONSTER;
        // One row [flat, percent] for every attribute, as AttHelper reads them all.
        List<List<int>> attr = new List<List<int>>();
        while (attr.Count < (int)AttType.MAX)
        {
            attr.Add(new List<int> { 0, 0 });
        }
        foreach (InitAttrInfo info in _monster.initAttr)
        {
            attr[info.id][0] += (int)(info.initValue + info.grow * _level);
        }
        SetAtts(attr);
        foreach (int skill in _monster.skill)
        {
            R3FightSkillInfo info = new R3FightSkillInfo();
            info.id = skill;
            info.lv = 1;
            skill_list.Add(info);
        }
    }

    void SetAtts(List<List<int>> _attr)
    {
        m_atts = new List<List<ObscuredInt>>();
        foreach (List<int> row in _attr)
        {
            List<ObscuredInt> obscured = new List<ObscuredInt>();
            foreach (int value in row)
            {
                obscured.Add(value);
            }
            m_atts.Add(obscured);
        }
        m_final = null;
    }

    public List<List<ObscuredInt>> GetAtts()
    {
        m_final = null;
        return m_atts;
    }

    public int GetAtt(AttType _type)
    {
        if (m_final == null)
        {
            m_final = AttHelper.GetFinalAtt(jd != null ? jd.main_att_id : 0, m_atts, level);
        }
        return (int)_type < m_final.Count ? (int)m_final[(int)_type] : 0;
    }

    public string GetName()
    {
        return name;
    }

    public bool IsMonster()
    {
        return m_type == SpriteType.MONSTER || m_type == SpriteType.BOSS;
    }

    /// <summary>
    /// Puts the class's base attack (skill slot 0) first in the skill list, once.
    /// </summary>
    public void BuildBaseSkill()
    {
        if (jd == null)
        {
            return;
        }
        int baseId = SkillHelper.GetSkillId(jd.id, 0);
        if (skill_list.Exists(skill => skill.id == baseId))
        {
            return;
        }
        R3FightSkillInfo info = new R3FightSkillInfo();
        info.id = baseId;
        info.lv = 1;
        skill_list.Insert(0, info);
    }
}
