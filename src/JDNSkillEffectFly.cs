/*
 * Holds one NSkillEffectFly row, whose init_info is a SefInitInfo, the class declared first in
 * this file; neither class has logic.
 */
using System.Collections.Generic;
//数据类型：NSkillEffectFly

public class SefInitInfo
{
    public int pos;
    public List<int> arg;
    public int speed;
    public int length;
    public int random_lenght;
    public int box_x;
    public int box_y;
    public int box_z;
    public int base_rotate;
    public int add_rotate;
    public int random_int_rotate;
}
public class JDNSkillEffectFly
{
    public int id;
    public List<int> back_effect;
    public List<int> back_team_effect;
    /// <summary>
    /// Every list and nested object field of this class stays null until assigned.
    /// </summary>
    public List<SefFinishInfo> finish_list;
    public SefFlyInfo fly_info;
    public int fly_mode;
    public int fx_id;
    public int fx2_id;
    public List<int> hit_effect;
    public List<int> hit_team_effect;
    public SefInitInfo init_info;
    public string name;
    public SkillTargetInfo target_info;
}
