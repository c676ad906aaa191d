/*
 * Holds one carnivalTask row; item holds ItemGroupInfo entries and key holds ints, and both stay
 * null until assigned.
 */
using System.Collections.Generic;
//数据类型：carnivalTask

public class JDcarnivalTask
{
    public int day;
    public string desc;
    public string icon;
    public int id;
    public int index;
    public List<ItemGroupInfo> item;
    public List<int> key;
    public string lfpage;
    public string name;
    public int tar;
    public int type;
}
