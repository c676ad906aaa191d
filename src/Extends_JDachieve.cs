/*
 * A row of an id and three strings with a list wrapper, plus a separate group record of id and
 * name.
 */
using System.Collections.Generic;
//数据类型：成就
/* 成就表
 * */

public class JDachieve
{
    public int id;
    public string name;
    public string key;//数据业务表
    public string task;
}
public class JDachieveWrap
{
    public List<JDachieve> data;
}
public class JDachieveGroup
{
    public int id;
    public string name;
}
