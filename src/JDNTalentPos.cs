using System.Collections.Generic;
//数据类型：天赋
/* 天赋表
 * */

public class JDNTalentPos
{
    public int id;
    public int zhiye;//职业
    public int pos;//坑位（技能格）
    public int x;//x坐标
    public int y;//y坐标
    public int ulv;//最大等级限制
    public List<int> skill;//解锁
    public int battle;//战力
}
