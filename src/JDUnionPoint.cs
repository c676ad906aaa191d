/*
 * Holds one UnionPoint row; item lists ItemGroupInfo entries, each a key, num and val.
 */
using System.Collections.Generic;
//数据类型：UnionPoint

public class JDUnionPoint
{
    public string icon;
    public int id;
    public List<ItemGroupInfo> item;
    public string map;
    public int maxPoint;
    public string name;
    public int qlv;
    public string s_map;
    public string scene;
    public int ui_x;
    public int ui_y;
}
