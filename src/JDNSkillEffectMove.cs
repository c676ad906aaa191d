/*
 * Holds one NSkillEffectMove row as fields only; end_dep is its only list, and length,
 * random_range, speed and time are floats.
 */
using System.Collections.Generic;
//数据类型：NSkillEffectMove

public class JDNSkillEffectMove
{
    public int id;
    public int apper_pos;
    public List<SkeMoveEndInfo> end_dep;
    public int hit_enemy_effect;
    public int hit_teammate_effect;
    public float length;
    public int move_type;
    public string name;
    public float random_range;
    public float speed;
    public int target1;
    public int target2;
    public float time;
}
