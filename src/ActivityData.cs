/*
 * Tracks progress and claim state for daily and weekly tasks, checked against static task
 * definitions from StaticDatar. A task's cycle picks where its data lives: cycle 1 uses the daily
 * record and dayTaskLog, and any other cycle uses the weekly record and weekTaskLog. Progress is
 * stored per task type, under a record key looked up in m_dayTaskType_dic, so AddActivityData and
 * GetCompVal read and write the same counter.
 */
using UnityEngine;
using GameCore;

public class ActivityData : Single<ActivityData> {

    public bool CheckComplete(int id)
    {
        JDdayTask dayTask = StaticDatar.GetSingle().m_dayTask_dic[id];

        int comVaI = GetCompVal(id);

        // The task is complete once progress reaches the target: with tar 5, a progress of 5 gives
        // true and 3 gives false.
        return comVaI >= dayTask.tar;
    }

    public bool CheckReceive(int id)
    {
        JDdayTask dayTask = StaticDatar.GetSingle().m_dayTask_dic[id];

        if(dayTask.cycle == 1)
        {
            // A missing log entry means not claimed, and a value of 1 or more means the reward was
            // already taken.
            if (!GameInfo.UserInfo.record.dayTaskLog.ContainsKey(id.ToString()))
                return false;

            if (GameInfo.UserInfo.record.dayTaskLog[id.ToString()] >= 1)
                return true;
            else
                return false;
        }
        else
        {
            // With no weekly record yet, the task counts as not claimed; Received creates the
            // record on the first weekly claim.
            if (GameInfo.UserInfo.weekly == null)
                return false;

            if (!GameInfo.UserInfo.weekly.weekTaskLog.ContainsKey(id.ToString()))
                return false;

            if (GameInfo.UserInfo.weekly.weekTaskLog[id.ToString()] >= 1)
                return true;
            else
                return false;
        }
    }

    public void Received(int id)
    {
        JDdayTask dayTask = StaticDatar.GetSingle().m_dayTask_dic[id];
        if(dayTask.cycle == 1)
        {
            GameInfo.UserInfo.record.dayTaskLog[id.ToString()] = 1;
        }
        else
        {
            if (GameInfo.UserInfo.weekly == null)
                GameInfo.UserInfo.weekly = new NetworkFrame.WeekRecord();
            GameInfo.UserInfo.weekly.weekTaskLog[id.ToString()] = 1;
        }
    }

    public void AddActivityDataByType(int taskType, int add_val)
    {
        // Adds the amount once for each day task whose type matches taskType.
        for(int i = 0; i < StaticDatar.GetSingle().m_dayTask_list.Count; ++i)
        {
            if(StaticDatar.GetSingle().m_dayTask_list[i].type == taskType)
            {
                int taskid = StaticDatar.GetSingle().m_dayTask_list[i].id;
                AddActivityData(taskid, add_val);
            }
        }
    }

    //完成任务类型的成就  task操作类型对应的值
    public void AddTaskDataByType(int taskType, int add_val)
    {
        var ary = GameInfo.UserInfo.task.Keys;

        foreach (string key in ary)
        {
            // Looks up each of the player's tasks in m_task_dic by its id, and raises val only
            // where the static type matches.
            if (taskType == StaticDatar.GetSingle().m_task_dic.GetElement(GameInfo.UserInfo.task[key].id).type)
                GameInfo.UserInfo.task[key].val += add_val;
        }
    }

    private void AddActivityData(int id, int add_val)
    {
        JDdayTask dayTask = StaticDatar.GetSingle().m_dayTask_dic[id];

        string val = StaticDatar.GetSingle().m_dayTaskType_dic.GetElement(dayTask.type.ToString()).val;

        GameInfo.Instance.AddRecordVal(val, add_val);
    }

    public int GetCompVal(int id)
    {
        JDdayTask dayTask = StaticDatar.GetSingle().m_dayTask_dic[id];

        string val = StaticDatar.GetSingle().m_dayTaskType_dic.GetElement(dayTask.type.ToString()).val;

        // Cycle 1 reads the daily record value, and any other cycle reads the weekly value under
        // the same key.
        if (dayTask.cycle == 1)
            return GameInfo.Instance.GetRecordVal(val);
        else
            return GameInfo.Instance.GetWeekVal(val);
    }
}
