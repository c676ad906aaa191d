/*
 * A row binding an id to a list of ints named P.
 */
using System.Collections.Generic;
//数据类型：活动优惠绑定
/* 活动优惠表
 * */

public class JDLimitGiftRef
{
	public int id;
	public List<int> P;
}
