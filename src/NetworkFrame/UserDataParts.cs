/*
 * Parts of the player's data: club membership, story wishes, task progress, valkyrja levels and
 * one achievement change of a transaction.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    public class UnionData
    {
        public int id;
        public string name;
        public int level;
        public double time;
    }

    public class StoryData
    {
        public List<int> wish = new List<int>();
    }

    public class TaskInfo
    {
        public int id;
        public int val;
    }

    public class AchieveDiff
    {
        public string key;
        public string cmd;
        public long val;
    }

    public enum InfoTransactionType
    {
        Set,
        Add,
        Sub,
    }
}

/// <summary>
/// A valkyrja the player owns: its level and rank.
/// </summary>
public class ValkyrjaInfo
{
    public int lv;
    public int rank;
}
