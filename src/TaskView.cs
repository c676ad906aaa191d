/*
 * Lists the user's tasks, leaving out those whose group type is 1, with completed tasks first. A
 * row's claim raises "ReceiveTask". The view then sends the receive request for that group,
 * replaces the user's task data from the response and shows any rewards. The static
 * ShowNotification applies the same group filter to tell whether any listed task is complete.
 */
using NetworkFrame;
using GameCore;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TaskView : View
{
    int curTab = 0;

    public GameObject taskNode;
    public Transform parent;
    public UIScrollBar scrollBar;
    List<TaskNode> taskNodes = new  List<TaskNode>();

    List<TaskInfo> tasks = new List<TaskInfo>();

    void Awake()
    {
        taskNode.SetActive(false);
        Single<EventManager>.Instance.AddListener<string>("ReceiveTask", ReceiveTask);
    }

    void ReceiveTask(string key)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("id", key);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_TASK_RECEIVE, arg, (msgId, msg) =>
        {
            TaskData ad = msg as TaskData;
            // The task list is replaced wholesale by the response data before rewards are synced.
            GameInfo.UserInfo.task = ad.data;
            var rewards = GameInfo.SyncUserDataAndShow(ad.cache, true);
            // The list is refreshed here only when no rewards came back.
            if (rewards.Count == 0)
            {
                RefreshView();
            }
        });
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<string>("ReceiveTask", ReceiveTask);
    }

    /// <summary>
    /// Completed tasks sort before incomplete ones, and ties fall back to ascending ID. For
    /// example, complete 7 and complete 9 come before incomplete 3.
    /// </summary>
    int compare(TaskInfo _l, TaskInfo _r)
    {
        if (Single<TaskHelper>.Instance.CheckComplete(_l.id) &&
            !Single<TaskHelper>.Instance.CheckComplete(_r.id))
        {
            return -1;
        }
        if (!Single<TaskHelper>.Instance.CheckComplete(_l.id) &&
            Single<TaskHelper>.Instance.CheckComplete(_r.id))
        {
            return 1;
        }
        if (_l.id < _r.id)
        {
            return -1;
        }
        else if (_l.id > _r.id)
        {
            return 1;
        }
        return 0;
    }

    public static bool ShowNotification()
    {
        string notification = string.Empty;
        foreach (var item in GameInfo.UserInfo.task.Values)
        {
            if (!StaticDatar.GetSingle().m_task_dic.ContainsKey(item.id))
            {
                continue;
            }
            int group = StaticDatar.GetSingle().m_task_dic.GetElement(item.id).group;
            // Group type 1 tasks never raise the badge, matching their exclusion from RefreshView.
            if (StaticDatar.GetSingle().m_taskGroup_dic[group].type == 1)
            {
                continue;
            }
            if (Single<TaskHelper>.Instance.CheckComplete(item.id))
            {
                notification = "!";
                break;
            }            
        }
        return notification == "!";
    }

    public override void RefreshView()
    {
        tasks.Clear();
        foreach (var item in GameInfo.UserInfo.task.Values)
        {
            if (!StaticDatar.GetSingle().m_task_dic.ContainsKey(item.id))
            {
                continue;
            }
            int group = StaticDatar.GetSingle().m_task_dic.GetElement(item.id).group;
            if (StaticDatar.GetSingle().m_taskGroup_dic[group].type == 1)
            {
                continue;
            }
            tasks.Add(item);
        }

        tasks.Sort(compare);
        int i = 0;
        foreach (var item in tasks)
        {
            // Row nodes are instantiated from the hidden template only when there are more tasks
            // than rows. Extra rows are hidden below.
            if (i >= taskNodes.Count)
            {
                GameObject go = Single<UIHandler>.Instance.Instantiate(taskNode, parent);
                taskNodes.Add(go.GetComponent<TaskNode>());
            }
            taskNodes[i].gameObject.SetActive(true);
            taskNodes[i].SetInfo(item);
            i++;
        }
        for (; i < taskNodes.Count; i++)
        {
            taskNodes[i].gameObject.SetActive(false);
        }
        parent.GetComponent<UIGrid>().Reposition();
        // The scroll bar goes back to its start after the grid repositions.
        scrollBar.value = 0;

        // With the guide system open and no forced guide running, the main page is shown once the
        // list is built.
        if(Single<GuideCenter>.Instance.SystemOpen && !Single<GuideCenter>.Instance.IsInForceGuide)
        {
            Single<UIHandler>.Instance.ShowPage("MainPage");
        }

    }
}
