using System.Collections.Generic;
//数据类型：机器人属性
/* 机器人属性表
 * */

public class JDUnderRobot
{
    public int id;
    public int under_id;//下级表id
    public int occ;//职业
    public int lv;//等级
    public WingInfo wing;//翅膀信息
    public List<int> equip_list;//装备
    public List<int> att_list;//属性集合
}
