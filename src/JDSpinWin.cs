/*
 * A row of chance, pval and tag ints, a tag name and an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：转盘奖项
/* 转盘奖项表
 * */

public class JDSpinWin
{
    public int id;
    public int chance;
    public int pval;
    public int tag;
    public string tagName;
    public List<ItemGroupInfo> item;
}
