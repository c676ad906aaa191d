/*
 * Plain row data for a star reward: background flag, star text, items.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class WorldTreeStarRewardModel
{
    public bool ShowBg;
    public string StarCount;
    public List<ItemModel> RewardList = new List<ItemModel>();
}
