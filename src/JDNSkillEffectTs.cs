/*
 * Holds one NSkillEffectTs row; hit_emey_effect and hit_team_effect are int lists, null until
 * assigned, and the rest are ints besides name.
 */
using System.Collections.Generic;
//数据类型：NSkillEffectTs

public class JDNSkillEffectTs
{
    public int id;
    public int area;
    public int chongfu;
    public int fenlie;
    public int fx_id;
    public List<int> hit_emey_effect;
    public List<int> hit_team_effect;
    public string name;
    public int num;
    public int speed;
    public int target;
}
