/*
 * rmb is the only float; item is a plain int list.
 */
using System.Collections.Generic;
//数据类型：活动优惠
/* 活动优惠表
 * */

public class JDLimitGift
{
    public int id;
    public int val;
    public float rmb;
    public int price;
    public int sale;
    public List<int> item;
}
