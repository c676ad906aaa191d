using System.Collections.Generic;
//数据类型：story

public class JDstory
{
    public List<int> award;
    public string desc;
    public string flower;
    public int id;
    public string index;
    public string mini_map;
    public string name;
    public List<int> stage;
    public int ulv;
}
