/*
 * A raid row: boss_show_talk and boss_dead_talk are integer lists, and map, name and scene are
 * strings.
 */
using System.Collections.Generic;
//数据类型：raid

public class JDraid
{
    public List<int> boss_dead_talk;
    public List<int> boss_show_talk;
    public int id;
    public string map;
    public string name;
    public string scene;
}
