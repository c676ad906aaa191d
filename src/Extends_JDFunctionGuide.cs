/*
 * A row of int and string fields, including three string arguments arg0 to arg2 kept unparsed,
 * plus a wrapper that lists such rows.
 */
using System.Collections.Generic;
//数据类型：新手引导
/* 新手引导表
 * */

public class JDFunctionGuide
{
    public int id;
    public int group;
    public int sync;
    public int delay;
    public string operation;
    public string arg0;
    public string arg1;
    public string arg2;
    public string msg;
    public string point;
    public int scale;
    public int openlv;
}
public class JDFunctionGuideWrap
{
    public List<JDFunctionGuide> data;
}
