/*
 * A story row whose award column is a list of story_award entries, each holding the ints star, key
 * and num. stage is an integer list, and desc, flower, index, mini_map and name are strings.
 */
using System.Collections.Generic;
//数据类型：story

public class story_award
{
    public int star;
    public int key;
    public int num;
}
public class JDstory
{
    public List<story_award> award;
    public string desc;
    public string flower;
    public int id;
    public string index;
    public string mini_map;
    public string name;
    public List<int> stage;
    public int ulv;
}
