/*
 * Holds one NSkillEffectDamage row as public fields only, mixing ints, floats, strings, int lists
 * and the nested power and target_info objects.
 */
using System.Collections.Generic;
//数据类型：NSkillEffectDamage

public class JDNSkillEffectDamage
{
    /// <summary>
    /// ad_arg and damage_hit_effect are int lists; like power and target_info, they stay null until
    /// assigned.
    /// </summary>
    public List<int> ad_arg;
    public int ad_mode;
    public int b_ignore_defence;
    public int b_must_crit;
    public int b_must_ig_doge;
    public float begin_time;
    public int buffer_type;
    public float critical_rating;
    public float critical_strike_demage;
    public int damage_crit_effect;
    public int damage_follow_effect;
    public List<int> damage_hit_effect;
    public int damage_miss_effect;
    public int damage_type;
    public string ext_value;
    public int frequency;
    public int hit_fx;
    public int hit_se;
    public int id;
    public int kill_effect;
    public int level_max;
    public string name;
    public int out_effect;
    public int out_spec_effect;
    /// <summary>
    /// pecent is declared as a string, not a number, as is ext_value.
    /// </summary>
    public string pecent;
    public SePowerInfo power;
    public SkillTargetInfo target_info;
    public int time;
    public int total_damage;
    public int type;
}
