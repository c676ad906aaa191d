/*
 * Derives medal task data from static tables and the player's task state, and caches the results
 * in static fields for the rest of the session. MedalTaskGroupId finds the medal task group.
 * InitMedalLvTasksMap walks that group's task chain once to bucket its tasks by medal level.
 * GetCurLvTaskInfoList then uses the player's current task to pick the bucket that MedalPage
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MedalHelper
{


    /// <summary>
    /// Cached once found; if no group has type 1 it stays empty and the scan repeats on every read.
    /// </summary>
    private static string TempMedalTaskGroupId = string.Empty;
    private static Dictionary<int, List<JDtask>> TempMedalLvTaskListMap = null;
    private static Dictionary<int, int> MedalIdLvMap = new Dictionary<int, int>();


    public static string MedalTaskGroupId
    {
        get
        {
            if (string.IsNullOrEmpty(TempMedalTaskGroupId))
            {
                // The loop does not stop at the first match, so when several groups have type 1
                // the last one wins.
                for (int index = 0; index < StaticDatar.G.m_taskGroup_list.Count; index++)
                {
                    if (StaticDatar.G.m_taskGroup_list[index].type == 1)
                    {
                        TempMedalTaskGroupId = StaticDatar.G.m_taskGroup_list[index].id.ToString();
                    }
                }
            }
            return TempMedalTaskGroupId;
        }
    }

    public static bool IsMaxLv(int medalId)
    {
        // True only when medalId equals the id of the last entry in the medal table.
        JDmedal maxLvData = StaticDatar.G.m_medal_list[StaticDatar.G.m_medal_list.Count - 1];
        if (maxLvData.id == medalId) { return true; }
        else { return false; }
    }

    public static int MedalQuality(int medalId)
    {
        // Always 3, so every medal name gets the same quality colour.
        return 3;
    }

    #region LvTask

    public static Dictionary<int, List<JDtask>> MedalLvTaskListMap
    {
        get
        {
            InitMedalLvTasksMap();
            return TempMedalLvTaskListMap;
        }
    }


    private static void InitMedalLvTasksMap()
    {
        if (TempMedalLvTaskListMap == null)
        {
            TempMedalLvTaskListMap = new Dictionary<int, List<JDtask>>();
            // Follows child[0] from the group's first task until it reaches an id that is not in
            // the task table. Example: tasks A and B at level 1 and C and D at level 2 give bucket
            // 1 = [A,B] and bucket 2 = [D]. C, the first task of a new level, is left out of the
            // buckets and mapped to level 1, and the id after D is mapped to level 2.
            int taskId = StaticDatar.G.m_taskGroup_dic[int.Parse(MedalHelper.MedalTaskGroupId)].task;
            JDtask task = null;
            int lv = StaticDatar.G.m_task_dic[taskId].medal;
            do
            {
                task = StaticDatar.G.m_task_dic[taskId];
                int lv2 = task.medal;
                if (!TempMedalLvTaskListMap.ContainsKey(task.medal))
                {
                    TempMedalLvTaskListMap.Add(task.medal, new List<JDtask>());
                }
                if (lv == lv2)
                {
                    TempMedalLvTaskListMap[task.medal].Add(task);
                }
                else
                {
                    MedalIdLvMap.Add(taskId, lv);
                }
                lv = lv2;
                taskId = task.child[0];
            } while (StaticDatar.G.m_task_dic.ContainsKey(taskId));
            MedalIdLvMap.Add(taskId, lv);
        }


    }

    public static List<JDtask> GetCurLvTaskInfoList()
    {
        InitMedalLvTasksMap();
        int medalId = MedalHelper.CurTaskId;
        int medalLv = 1;
        // Level 1 is the fallback when the current task is neither a level-boundary id nor in the
        // task table; the lookup below throws if that level has no bucket.
        if (MedalIdLvMap.ContainsKey(medalId))
        {
            medalLv = MedalIdLvMap[medalId];
        }
        else if (StaticDatar.G.m_task_dic.ContainsKey(medalId))
        {
            medalLv = StaticDatar.G.m_task_dic[medalId].medal;
        }
        return MedalLvTaskListMap[medalLv];
    }

    public static int CurTaskId
    {
        get
        {
            int result = 0;
            // 0 when the player has no entry for the medal group.
            if (GameCore.GameInfo.UserInfo.task.ContainsKey(MedalTaskGroupId))
            {
                result = GameCore.GameInfo.UserInfo.task[MedalTaskGroupId].id;
            }
            return result;
        }
    }

    public static NetworkFrame.TaskInfo CurTaskInfo
    {
        get
        {
            if (GameCore.GameInfo.UserInfo.task.ContainsKey(MedalTaskGroupId))
            {
                return GameCore.GameInfo.UserInfo.task[MedalTaskGroupId];
            }
            return default(NetworkFrame.TaskInfo);
        }
    }



    #endregion

    #region GetReward

    #endregion
}
