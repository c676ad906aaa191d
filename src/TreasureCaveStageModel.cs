/*
 * Plain data for one treasure cave stage: ids, lock state, level limit, rewards, name and color,
 * difficulty, stars, and IsShown, which defaults to true.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using NetworkFrame;

public class TreasureCaveStageModel
{
    public int StageID;
    public int EventID;
    public bool IsLocked;
    public string LimitLv;
    public List<ItemModel> RewardList = new List<ItemModel>();
    public string StageName;
    public int Difficulty;
    public Color StageNameColor;
    public int StarNum;
    public bool IsShown = true;
}
