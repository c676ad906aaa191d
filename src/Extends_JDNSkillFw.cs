//数据类型：技能符文
/* 技能符文表
 * */

public class SkillFwLockInfo
{
    /// <summary>
    /// A lock record of an id and lv; JDNSkillFw.skill holds one of these.
    /// </summary>
    public int id;
    public int lv;
}

public class JDNSkillFw
{
    public int id;
    public string name;
    public string des;
    public string icon;
    public int pos;
    public SkillFwLockInfo skill;
}
