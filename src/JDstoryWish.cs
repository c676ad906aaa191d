/*
 * A storyWish row: an ItemGroupInfo list, the jump and tip strings, and the ints limit, model,
 * modelType and story.
 */
using System.Collections.Generic;
//数据类型：storyWish

public class JDstoryWish
{
    public int id;
    public List<ItemGroupInfo> item;
    public string jump;
    public int limit;
    public int model;
    public int modelType;
    public int story;
    public string tip;
}
