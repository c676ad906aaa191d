/*
 * A row with an id, three strings and two int settings, plus a wrapper that lists such rows.
 */
using System.Collections.Generic;
//数据类型：对应动态创建表
/* 对应动态创建表表
 * */

public class JDDynamicTable
{
    public int id;
    public string title;
    public string fullName;
    public string icon;
    public int sort;
    public int valid;
}
public class JDDynamicTableWrap
{
    public List<JDDynamicTable> data;
}
