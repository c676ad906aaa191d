using System.Collections.Generic;
//数据类型：行为树配置表
/* 行为树（怪物AI）配置表
 * */

//父节点（类型-权重-权重随机-所属区间）
public class JDAiBehaviorTree
{
    public int id;//id
    public List<JDAiBehaviorTreeSub> Coll;//父节点列表
}
