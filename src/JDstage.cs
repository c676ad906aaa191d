/*
 * A stage row: item is an ItemGroupInfo list, and limit, power and star are integer lists. head,
 * map, name and scene are strings, and every other column, ui_x and ui_y included, is an int.
 */
using System.Collections.Generic;
//数据类型：stage

public class JDstage
{
    public int boss;
    public int dnum;
    public int exp;
    public int gb;
    public string head;
    public int id;
    public List<ItemGroupInfo> item;
    public int level;
    public List<int> limit;
    public int lots;
    public string map;
    public string name;
    public int pieces;
    public List<int> power;
    public string scene;
    public List<int> star;
    public int story;
    public int ui_x;
    public int ui_y;
    public int ulv;
}
