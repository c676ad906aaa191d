/*
 * A row holding only an id and its list of ItemGroupInfo entries.
 */
using System.Collections.Generic;
//数据类型：腾龙岛击杀奖励（UnionPointAward）
/* 腾龙岛击杀奖励表
 * */

public class JDUnionPointAward
{
    public int id;
    public List<ItemGroupInfo> item;
}
