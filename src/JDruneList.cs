/*
 * A runeList row whose mainAttr is a list of RuneMainAttr entries, each holding the three ints i,
 * a and r. Beside it, star, type and quality are ints, and icon, name and des are strings.
 */
using System.Collections.Generic;
//数据类型：runeList

public class RuneMainAttr
{
    public int i;
    public int a;
    public int r;
}
public class JDruneList
{
    public int id;
    public string icon;
    public List<RuneMainAttr> mainAttr;
    public int star;
    public int type;
    public string name;
    public int quality;
    public string des;
}
