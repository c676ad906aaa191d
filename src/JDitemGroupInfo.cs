/*
 * An itemGroupInfo row: the icon, name and des strings, an integer qlv, and a list of
 * FunctionEntrance entries in sources.
 */
using System.Collections.Generic;
//数据类型：itemGroupInfo

public class JDitemGroupInfo
{
    public string icon;
    public int id;
    public string name;
    public int qlv;
    public List<FunctionEntrance> sources;
    public string des;
}
