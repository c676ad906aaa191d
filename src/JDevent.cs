/*
 * An event row; time is a list of strings and week a single string, both left unparsed.
 */
using System.Collections.Generic;
//数据类型：event

public class JDevent
{
    public int dnum;
    public int id;
    public string name;
    public List<string> time;
    public int type;
    public int ulv;
    public string week;
}
