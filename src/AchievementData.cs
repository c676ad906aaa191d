using System.Collections.Generic;
using GameCore;

/// <summary>
/// The role's achievement progress. The server counts each achievement type (and its keys) in
/// UserInfo.achieve under "uid-type-key1-key2..." (keys of 0 or less left out) and marks a claimed
/// task in UserInfo.reward under its id. A task is complete when its type's count reaches the
/// task's target, or, for a type whose comp is 1 (a rank), when the count is down to it.
/// CheckGetNewAchieve queues the names of tasks completed since the last look for GetAchieveControl.
/// </summary>
public class AchievementData : Single<AchievementData>
{
    public List<string> achieves = new List<string>();
    public int curGroup = 100;
    private HashSet<int> mCompleted;

    public List<JDachieveTask> Achieves
    {
        get { return StaticDatar.G.m_achieveTask_list; }
    }

    static string Key(int type, List<int> keys)
    {
        string key = GameInfo.UserInfo.UID + "-" + type;
        if (keys != null)
        {
            foreach (int k in keys)
            {
                if (k > 0)
                {
                    key += "-" + k;
                }
            }
        }
        return key;
    }

    public long GetNumByAchieveType(int type, List<int> keys = null)
    {
        long val;
        return GameInfo.UserInfo.achieve != null && GameInfo.UserInfo.achieve.TryGetValue(Key(type, keys), out val) ? val : 0;
    }

    /// <summary>
    /// Counts the client keeps itself (friends made, unions joined, battle scores).
    /// </summary>
    public void WriteAchieveByType(int type, long val)
    {
        if (GameInfo.UserInfo.achieve == null)
        {
            GameInfo.UserInfo.achieve = new Dictionary<string, long>();
        }
        GameInfo.UserInfo.achieve[Key(type, null)] = val;
    }

    public bool CheckComplete(int tar, int type, List<int> keys)
    {
        long num = GetNumByAchieveType(type, keys);
        JDachieveType typeInfo = StaticDatar.G.m_achieveType_dic.ContainsKey(type) ? StaticDatar.G.m_achieveType_dic[type] : null;
        if (typeInfo != null && typeInfo.comp == 1)
        {
            return num > 0 && num <= tar;
        }
        return num >= tar;
    }

    static JDachieveTask Task(int id)
    {
        return StaticDatar.G.m_achieveTask_dic.ContainsKey(id) ? StaticDatar.G.m_achieveTask_dic[id] : null;
    }

    public bool CheckComplete(int id)
    {
        JDachieveTask task = Task(id);
        return task != null && CheckComplete(task.tar, task.type, task.key);
    }

    public long GetCompleteNum(int id)
    {
        JDachieveTask task = Task(id);
        return task == null ? 0 : GetNumByAchieveType(task.type, task.key);
    }

    public long GetFullNum(int id)
    {
        JDachieveTask task = Task(id);
        return task == null ? 0 : task.tar;
    }

    /// <summary>
    /// Whether the task's reward has been claimed.
    /// </summary>
    public bool checkReceive(int id)
    {
        int received;
        return GameInfo.UserInfo.reward != null && GameInfo.UserInfo.reward.TryGetValue(id.ToString(), out received) && received > 0;
    }

    /// <summary>
    /// A later task of the same tag run follows this one.
    /// </summary>
    public bool hasNextOne(int id)
    {
        JDachieveTask task = Task(id);
        if (task == null)
        {
            return false;
        }
        foreach (JDachieveTask other in Achieves)
        {
            if (other.group == task.group && other.tag == task.tag && other.id > task.id)
            {
                return true;
            }
        }
        return false;
    }

    public bool isCurGroup(int group)
    {
        return group == curGroup;
    }

    bool IsPending(JDachieveTask task)
    {
        return CheckComplete(task.id) && !checkReceive(task.id);
    }

    /// <summary>
    /// After a claim: 0 while the group still holds a reward to claim, else the first other group
    /// that does (0 when none).
    /// </summary>
    public int GetNextGroupID(int groupId)
    {
        foreach (JDachieveTask task in Achieves)
        {
            if (task.group == groupId && IsPending(task))
            {
                return 0;
            }
        }
        foreach (JDachieveTask task in Achieves)
        {
            if (task.group != groupId && IsPending(task))
            {
                return task.group;
            }
        }
        return 0;
    }

    public bool HasPending()
    {
        foreach (JDachieveTask task in Achieves)
        {
            if (IsPending(task))
            {
                return true;
            }
        }
        return false;
    }

    public int TotalCompPointNum
    {
        get
        {
            int num = 0;
            foreach (JDachieveTask task in Achieves)
            {
                if (CheckComplete(task.id))
                {
                    num++;
                }
            }
            return num;
        }
    }

    /// <summary>
    /// Lists the tasks completed since the last look; the first look after the login only takes
    /// note of what is complete already. With show, the pop-up control is opened for them.
    /// </summary>
    public void CheckGetNewAchieve(bool show)
    {
        achieves.Clear();
        bool first = mCompleted == null;
        if (first)
        {
            mCompleted = new HashSet<int>();
        }
        foreach (JDachieveTask task in Achieves)
        {
            if (!mCompleted.Contains(task.id) && CheckComplete(task.id))
            {
                mCompleted.Add(task.id);
                if (!first)
                {
                    achieves.Add(task.name);
                }
            }
        }
        if (show && achieves.Count > 0)
        {
            Single<UIHandler>.Instance.ShowControl("GetAchieveControl");
        }
    }

    public void Releae()
    {
        achieves.Clear();
        mCompleted = null;
        curGroup = 100;
    }
}
