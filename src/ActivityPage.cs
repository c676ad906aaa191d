/*
 * Drives the task screen's three tabs. Tab 0 lists tasks whose cycle is 1, tab 1 lists cycle 7,
 * and tab 2 hands over to a TaskView. Tab switches and claim requests arrive as events. A claim
 * sends request 312001, syncs user data from the reply, marks the task received in ActivityData
 * and redraws. Each redraw filters and sorts the tasks, feeds them to the scroll helper, and then
 * updates the three tab badges.
 */
using GameCore;
using NetworkFrame;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityPage : View
{
    public GameObject activityNode;
    private int curTab;
    public UnityEngine.Transform parent;
    public UIScrollBar scrollBar;
    private DayTaskData mTaskData;
    private bool firstOpen = true;
    public GroupBtns groupBtns;
    public List<TipNumer> tips;
    public UILabel tip;
    private List<JDdayTask> tasks = new List<JDdayTask>();
    public ScrollViewHelper viewHelper;

    [Tooltip("日常和周常")]
    public GameObject taskRoot;
    public GameObject dayTaskRoot;
    public TaskView taskView;

    private void Awake()
    {
        this.activityNode.SetActive(false);
        // OnDestroy removes these with new delegate objects, which works because delegates with
        // the same target and method compare equal.
        Single<EventManager>.Instance.AddListener<int>("SwitchGroupBtn", new Action<int>(this.SwitchTab));
        Single<EventManager>.Instance.AddListener<int>("ReceiveDayTask", new Action<int>(this.ReceiveDayTask));
        this.groupBtns.Init(0, "common_frame_bg", "login_select");
        this.tip.gradientBottom = Utility.TipGradientBottompColor;
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("ReceiveDayTask", new Action<int>(this.ReceiveDayTask));
        Single<EventManager>.Instance.RemoveListener<int>("SwitchGroupBtn", new Action<int>(this.SwitchTab));
    }

    private void SwitchTab(int index)
    {
        // RefreshView reads the tab from arg, and setting firstOpen makes the new list start
        // scrolled to the top.
        this.arg = index.ToString();
        this.firstOpen = true;
        this.RefreshView();
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Each key decides only when the two tasks differ, in this order: show 1 before 0, unclaimed
    /// before claimed, complete before incomplete, an empty CheckInPage result before a non-empty
    /// one, then ascending id. For example, an unclaimed incomplete task with id 3 and an unclaimed
    /// complete one with id 9, both with equal show, sort as 9 then 3.
    /// </summary>
    private int compare(JDdayTask _l, JDdayTask _r)
    {
        if (_l.show == 1 && _r.show == 0)
        {
            return -1;
        }
        if (_l.show == 0 && _r.show == 1)
        {
            return 1;
        }

        if (!Single<ActivityData>.Instance.CheckReceive(_l.id) && Single<ActivityData>.Instance.CheckReceive(_r.id))
        {
            return -1;
        }
        else if (Single<ActivityData>.Instance.CheckReceive(_l.id) && !Single<ActivityData>.Instance.CheckReceive(_r.id))
        {
            return 1;
        }

        if (Single<ActivityData>.Instance.CheckComplete(_l.id) && !Single<ActivityData>.Instance.CheckComplete(_r.id))
        {
            return -1;
        }
        else if (!Single<ActivityData>.Instance.CheckComplete(_l.id) && Single<ActivityData>.Instance.CheckComplete(_r.id))
        {
            return 1;
        }

        if (string.IsNullOrEmpty(Single<UIHandler>.Instance.CheckInPage(_l.target, string.Empty)) && !string.IsNullOrEmpty(Single<UIHandler>.Instance.CheckInPage(_r.target, string.Empty)))
        {
            return -1;
        }
        else if (!string.IsNullOrEmpty(Single<UIHandler>.Instance.CheckInPage(_l.target, string.Empty)) && string.IsNullOrEmpty(Single<UIHandler>.Instance.CheckInPage(_r.target, string.Empty)))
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

    private void ReceiveDayTask(int id)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("id", id.ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DAY_TASK_SUBMIT, arg, delegate(uint msgId, object msg)
        {
            // The reply's cache is synced before the task is marked received, so the redraw sees
            // both the new user data and the claimed state.
            NetMsg net_msg = msg as NetMsg;
            GameInfo.SyncUserDataAndShow(net_msg.cache);
            Single<ActivityData>.Instance.Received(id);
            RefreshView();
        });
    }

    /// <summary>
    /// True when any task of either cycle is complete but unclaimed, or when TaskView reports one.
    /// It also broadcasts "!" or an empty string on TAG_ActivityPage for the outer badge.
    /// </summary>
    public static bool ShowNotification()
    {
        string value = string.Empty;
        foreach (JDdayTask task in StaticDatar.GetSingle().m_dayTask_list)
        {
            if (Single<ActivityData>.Instance.CheckComplete(task.id) && !Single<ActivityData>.Instance.CheckReceive(task.id))
            {
                value = "!";
                break;
            }
        }

        if (string.IsNullOrEmpty(value) && TaskView.ShowNotification())
        {
            value = "!";
        }

        Single<EventManager>.Instance.SendEvent<string>("TAG_ActivityPage", value);

        return value == "!";
    }

    /// <summary>
    /// Only cycle-1 tasks are counted. With five such tasks and two complete, it returns 3.
    /// </summary>
    public static int GetTaskNum()
    {
        int num = 0;
        foreach (JDdayTask task in StaticDatar.GetSingle().m_dayTask_list)
        {
            if (task.cycle == 1 && !Single<ActivityData>.Instance.CheckComplete(task.id))
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Badges follow the tab order: tips[0] for cycle 1, tips[1] for cycle 7 and tips[2] for
    /// TaskView, so the list needs at least three entries.
    /// </summary>
    public void CheckNotification()
    {
        bool bShow = false;
        foreach (JDdayTask task in StaticDatar.GetSingle().m_dayTask_list)
        {
            if (task.cycle == 1 && Single<ActivityData>.Instance.CheckComplete(task.id) && !Single<ActivityData>.Instance.CheckReceive(task.id))
            {
                bShow = true;
                break;
            }
        }
        tips[0].Show(bShow ? "!" : string.Empty);

        bShow = false;
        foreach (JDdayTask task in StaticDatar.GetSingle().m_dayTask_list)
        {
            if (task.cycle == 7 && Single<ActivityData>.Instance.CheckComplete(task.id) && !Single<ActivityData>.Instance.CheckReceive(task.id))
            {
                bShow = true;
                break;
            }
        }
        tips[1].Show(bShow ? "!" : string.Empty);

        bShow = TaskView.ShowNotification();
        tips[2].Show(bShow ? "!" : string.Empty);
    }

    public override void RefreshView()
    {
        int CycleType = 1;


        this.curTab = 0;
        // An empty arg falls back to tab 0.
        if (!string.IsNullOrEmpty(this.arg))
        {
            this.curTab = int.Parse(this.arg);
        }
        this.groupBtns.Init(this.curTab, "common_frame_bg", "login_select");

        // Tab 2 clears the reset-time tip because TaskView draws its own content. Tabs 0 and 1
        // share the list path below.
        if (curTab == 2)
        {
            taskRoot.SetActive(true);
            dayTaskRoot.SetActive(false);
            tip.text = string.Empty;
            taskView.RefreshView();
        }
        else//日常显示， 周常显示
        {
            taskRoot.SetActive(false);
            dayTaskRoot.SetActive(true);
            // Any tab other than 0 and 2 takes the cycle-7 branch.
            if (curTab == 0)
            {
                tip.text = Localization.Get(4429, (object)GameInfo.ResetTime);
                CycleType = 1;
            }
            else
            {
                tip.text = Localization.Get(4434, (object)GameInfo.ResetTime);
                CycleType = 7;
            }


            tasks.Clear();
            foreach (JDdayTask task in StaticDatar.GetSingle().m_dayTask_list)
            {
                if (task.cycle != CycleType)
                {
                    continue;
                }

                tasks.Add(task);
            }

            // Because compare ends on id, tasks with distinct ids always get the same order.
            tasks.Sort(new Comparison<JDdayTask>(compare));

            viewHelper.Data.Clear();
            foreach (JDdayTask v in tasks)
            {
                viewHelper.Data.Add(v);
            }
            parent.GetComponent<UIGrid>().Reposition();
            // The first refresh after opening or a tab switch scrolls to the top, and later
            // refreshes, such as after a claim, keep the offset. On a first refresh Init runs
            // twice: SetFirst, then KeepCurrentOffset.
            if (firstOpen)
            {
                viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
                firstOpen = false;
            }
            viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        }

        // Runs for every tab so the badges change right after a claim.
        CheckNotification();
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
