/*
 * A runeRandAttr row: an AttrEffect list, an icon string and an integer skill_list.
 */
using System.Collections.Generic;
//数据类型：runeRandAttr

public class JDruneRandAttr
{
    public int id;
    public List<AttrEffect> attr;
    public string icon;
    public List<int> skill_list;
}
