/*
 * One dayTask table row: item loads as a list of ItemGroupInfo entries, and every other column is
 * a plain int or string.
 */
using System.Collections.Generic;
//数据类型：dayTask

public class JDdayTask
{
    public int cycle;
    public string desc;
    public string icon;
    public int id;
    public List<ItemGroupInfo> item;
    public string jump;
    public string name;
    public int show;
    public int tar;
    public string target;
    public int type;
}
