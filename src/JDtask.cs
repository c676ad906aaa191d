/*
 * A task row: child is an integer list and item an ItemGroupInfo list; desc, jump and name are
 * strings, and the rest are ints.
 */
using System.Collections.Generic;
//数据类型：task

public class JDtask
{
    public List<int> child;
    public string desc;
    public int group;
    public int id;
    public List<ItemGroupInfo> item;
    public string jump;
    public int key;
    public int medal;
    public string name;
    public int tar;
    public int type;
}
