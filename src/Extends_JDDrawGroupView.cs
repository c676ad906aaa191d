using System.Collections.Generic;
//数据类型：抽奖组预览
/* 抽奖组预览表
 * */

//分组（id-权重）
public class JDDrawGroupViewSub
{
    public int key;//奖池ID
    public string name;
    public int count;//基数
}
//抽奖组风览（coll）
public class JDDrawGroupView
{
    public int id;//ID
    public List<JDDrawGroupViewSub> Coll;//id:权重
}
