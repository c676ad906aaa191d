/*
 * An equipSuit row pairs the armorPosid and armorPosName lists with a list of SuitAttrEffect
 * entries; nothing here ties the two lists' lengths together.
 */
using System.Collections.Generic;
//数据类型：equipSuit

public class JDequipSuit
{
    public int id;
    public List<int> armorPosid;
    public List<string> armorPosName;
    public List<SuitAttrEffect> attr;
    public string name;
}
