/*
 * The same fields as JDArenaKin plus an icon string, without a wrapper class.
 */
using System.Collections.Generic;
//数据类型：答题活动
/* 答题活动表
 * */

public class JDRaytheonTest
{
    public int id;
    public int achieve_id;
    public int tar;
    public string icon;
    public string unitDes;
    public List<ItemGroupInfo> item;
}
