using System.Collections.Generic;
//数据类型：赛亚技能
/* 赛亚技能表
 * */

public class JDNSkillEffectSaiya
{
    public int id;
    public string name;
    public int model;//状态模型
    public int time;//持续时间
    public List<int> effect;//作用效果
    public int attack;//攻击力
    public List<int> skill;//技能
}
