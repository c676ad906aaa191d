/*
 * Holds a public skill list and a small record pairing a player id with an effect id.
 */
using System.Collections.Generic;
using GameCore;

public class CoreSkillMgr
{
    public List<CoreSkill> m_skill_list = new List<CoreSkill>();
}

public class EffectNotifyInfo
{
    public int player_id;
    public int effect_id;
}
