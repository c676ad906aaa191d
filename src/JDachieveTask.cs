/*
 * Holds one achieveTask row; item lists ItemGroupInfo entries and key lists ints, both null until
 * assigned.
 */
using System.Collections.Generic;
//数据类型：achieveTask

public class JDachieveTask
{
    public int group;
    public string icon;
    public int id;
    public List<ItemGroupInfo> item;
    public List<int> key;
    public string name;
    public int tag;
    public int title;
    public int type;
    public int tar;
}
