using System.Collections.Generic;
//数据类型：公会任务条件-组
/* 公会任务组表
 * */

//分组（id-权重）
public class TaskGroupInfo
{
    public int group;//组ID
    public int ratio;//比率
}
//公会任务条件组（groups）
public class JDClubTaskGroup
{
    public int id;//ID
    public List<TaskGroupInfo> groups;//id:权重
}
