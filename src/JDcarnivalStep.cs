/*
 * Holds a carnivalStep row: award_name, id and an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：carnivalStep

public class JDcarnivalStep
{
    public string award_name;
    public int id;
    public List<ItemGroupInfo> item;
}
