/*
 * Plain data of one equipment evolve; it only holds values and has no logic.
 */
using System.Collections.Generic;
//装备进化消耗

public class EvolveCost
{
    public int id;
    public List<ItemCount> cost;//道具与金币
    public ItemCount ecost;//同名装备
    public int rate;
}
