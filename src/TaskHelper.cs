/*
 * Fetches and submits tasks over the network and answers progress questions from the static task
 * table. Both responses rebuild GameInfo.UserInfo.task keyed by each task's group, skipping IDs
 * the table does not know. Each response then runs and clears the callbacks queued since the last
 * response.
 */
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;

public class TaskHelper : Single<TaskHelper>
{

    /// <summary>
    /// Static multicast delegates. Callbacks added before a response arrives all run on that first
    /// response, and the delegate is then reset to null.
    /// </summary>
    static Action TaskListCallback;
    static Action TaskFinishCallback;

	public TaskHelper ()
	{
	}

    /// <summary>
    /// 更新任务栏请求数据
    /// </summary>
    /// <param name="callback">Callback.</param>
    public static void UpdateTaskList(Action callback)
    {
        TaskListCallback += callback;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_TASK_INFO, arg, GetTaskInfoSuc);
    }

    static void GetTaskInfoSuc(uint msgId, object msg)
    {
        TaskData task = msg as TaskData;
        GameInfo.UserInfo.task.Clear();
        foreach (var item in task.data.Values)
        {
            if (!StaticDatar.G.m_task_dic.ContainsKey(item.id))
            {
                continue;
            }
            // Entries are keyed by the group number as text, the same key that GetCompleteNum
            // reads.
            GameInfo.UserInfo.task.Add(StaticDatar.G.m_task_dic[item.id].group.ToString(), item);
        }
        if (TaskListCallback != null)
        {
            TaskListCallback();
            TaskListCallback = null;
        }
    }

    public static void TaskSubmit(int id, Action callback)
    {
        TaskFinishCallback += callback;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("id", id.ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_TASK_RECEIVE, arg, TaskSubmitSuc);
    }

    static void TaskSubmitSuc(uint msgId, object msg)
    {
        TaskData task = msg as TaskData;
		// The response cache is synced and shown before the task list is rebuilt.
		GameInfo.SyncUserDataAndShow(task.cache,true);
        GameInfo.UserInfo.task.Clear();
        foreach (var item in task.data.Values)
        {
            if (!StaticDatar.G.m_task_dic.ContainsKey(item.id))
            {
                continue;
            }
            GameInfo.UserInfo.task.Add(StaticDatar.G.m_task_dic[item.id].group.ToString(), item);
        }
        if (TaskFinishCallback != null)
        {
            TaskFinishCallback();
            TaskFinishCallback = null;
        }
    }

    public long GetCompleteNum(int id)
    {
        var taskTemp = StaticDatar.GetSingle().m_task_dic.GetElement(id);
        // Template types of 1000 and above read progress from achievement data for the template's
        // key. Lower types use the val of the user's task entry for the template's group.
        if (taskTemp.type >= 1000)
        {
            return Single<AchievementData>.Instance.GetNumByAchieveType(taskTemp.type, new List<int>(){taskTemp.key}); 
        }
        return GameInfo.UserInfo.task.GetElement(taskTemp.group.ToString()).val;
    }

    public bool CheckComplete(int id)
    {
        // A task is complete once progress reaches the target: 5 of 5 counts, 4 of 5 does not.
        return GetCompleteNum(id) >= GetTargetNum(id);
    }

    public int GetTargetNum(int id)
    {
        var taskTemp = StaticDatar.GetSingle().m_task_dic.GetElement(id);
        return taskTemp.tar;
    }
}
