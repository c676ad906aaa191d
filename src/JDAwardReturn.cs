/*
 * A row of a condition text, a title number and an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：功能找回
/* 功能找回
 * */

public class JDAwardReturn
{
    public int id;
    public string conditionDes;
    public int title;
    public List<ItemGroupInfo> item;
}
