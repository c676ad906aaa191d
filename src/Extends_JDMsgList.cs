/*
 * Five record shapes, four with a string id and a des text; JDMsgList4 instead holds three text
 * fields, cn, tw and en, and is the only one with a list wrapper.
 */
using System.Collections.Generic;
//数据类型：公告（MsgList）
/* 轮播内容表
 * */

public class JDMsgList
{
    public string id;
    public string des;
}
public class JDMsgList1
{
    public string id;
    public string des;
}
public class JDMsgList2
{
    public string id;
    public string des;

}
public class JDMsgList3
{
    public string id;
    public string des;
}
public class JDMsgList4
{
    public string id;
    public string cn;
    public string tw;
    public string en;
}
public class JDMsgList4Wrap
{
    public List<JDMsgList4> data;
}
