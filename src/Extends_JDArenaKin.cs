/*
 * A row of five public fields, plus a wrapper that holds a list of such rows.
 */
using System.Collections.Generic;
//数据类型：成就
/* 成就表
 * */

public class JDArenaKin
{
    public int id;
    public int achieve_id;
    public int tar;
    public string unitDes;
    public List<ItemGroupInfo> item;
}
public class JDArenaKinWrap
{
    public List<JDArenaKin> data;
}
