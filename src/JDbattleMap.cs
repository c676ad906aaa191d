/*
 * Holds one battleMap row; time and time2 are string lists, the only lists here, null until
 * assigned.
 */
using System.Collections.Generic;
//数据类型：battleMap

public class JDbattleMap
{
    public int gtype;
    public int id;
    public int loseHonor;
    public string map;
    public string name;
    public string scene;
    public List<string> time;
    public List<string> time2;
    public int type;
    public int ulv;
    public int winHonor;
}
