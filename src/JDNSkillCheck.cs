//数据类型：技能校验值
/* 技能校验值
 * */

public class JDNSkillCheck
{
    public int id;
    public int damage;//伤害值
    public int damage_lv;//伤害等级
    public int energy;//能量
    public int cd;//冷却
}
