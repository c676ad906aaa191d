/*
 * One equipList row. baseAttr and sell are single ItemCount values. mainAttr is a list of
 * ItemCount entries, randAttr and skill_list are lists of ints, and evolve is one EvolveCost;
 * every other column is an int or a string.
 */
using System.Collections.Generic;
//数据类型：equipList

public class JDequipList
{
    public int adv;
    public int armorL;
    public int armorT;
    public ItemCount baseAttr;
    public string des;
    public int equipLv;
    public string icon;
    public int id;
    public int lvLimit;
    public int lvlupType;
    public List<ItemCount> mainAttr;
    public int minLv;
    public string name;
    public int quality;
    /// <summary>
    /// randAttr holds plain ints, unlike mainAttr's ItemCount entries.
    /// </summary>
    public List<int> randAttr;
    public ItemCount sell;
    public List<int> skill_list;
    public int suit;
    public int type;
    public int weaponL;
    public int weaponT;
    public EvolveCost evolve;
}
