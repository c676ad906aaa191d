//数据类型：技能开启
/* 技能开启表
 * */

public class JDNSkillPos
{
    public int id;
    public int zhiye;//职业
    public int pos;//技能槽
    public int ulv;
}
