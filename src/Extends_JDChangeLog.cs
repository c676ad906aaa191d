/*
 * A row with an int id and two strings, plus a wrapper listing such rows.
 */
using System.Collections.Generic;
//数据类型：日志
/* 日志表
 * */

public class JDChangeLog
{
    public int id;
    public string data;
    public string change;
}
public class JDChangeLogWrap
{
    public List<JDChangeLog> data;
}
