/*
 * Nested records: a table row holds a list of entries, each pairing an int val with one item
 * record of id and num.
 */
using System.Collections.Generic;
//数据类型：活动道具确定
/* 活动优惠表
 * */

public class item
{
	public int id;
	public int num;
}
public class JDLimitGiftItemSub
{
	public int val;
	public item item;
}
public class JDLimitGiftItem
{
	public int id;
	public List<JDLimitGiftItemSub> Coll;
}
