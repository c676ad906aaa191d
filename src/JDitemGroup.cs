/*
 * An itemGroup row keeps its ItemGroupInfo entries in Coll under one id.
 */
using System.Collections.Generic;
//数据类型：itemGroup

public class JDitemGroup
{
    public int id;
    public List<ItemGroupInfo> Coll;
}
