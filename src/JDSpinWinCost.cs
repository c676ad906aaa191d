/*
 * A row pairing a count with an ItemGroupInfo list and a description text.
 */
using System.Collections.Generic;
//数据类型：转盘抽取
/* 转盘抽取表
 * */

public class JDSpinWinCost
{
    public int id;
    public int num;
    public List<ItemGroupInfo> item;
    public string des;
}
