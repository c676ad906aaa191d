/*
 * Runs a multi-day event page that shows a tab list of days, the tasks of the selected day split
 * into three groups, and a cumulative progress bar whose step rewards are claimed one at a time.
 * RefreshView rebuilds the tabs, the task list, the step units and the final reward icon. Task
 * rows raise CARNIVAL_RECEIVE, and CarnivalTaskReceive turns that event into a server request. On
 * the reply it records the claim in DynamicData. Listeners come in two pairs: CARNIVAL_RECEIVE is
 * added in Awake and removed in OnDestroy, while SwitchGroupBtn and the CARNIVAL_TIMER loop are
 * set up in OnEnable and removed in OnDisable. The static ShowNotification works out the red-dot
 * state without needing a page instance.
 */
using UnityEngine;
using ResourceLoad;
using GameCore;
using NetworkFrame;
using System;
using System.Collections.Generic;


public class CarnivalPage : View
{

    public GroupBtns btns;
    public ScrollViewHelper tabViewHelper;
    public ScrollViewHelper contentViewHelper;
    public UILabel curTaskLbl;
    public UIButton receiveBtn;
    public GameObject TipInfo;
    public CarnivalAwardUnit awardUnit;
    List<CarnivalAwardUnit> units = new List<CarnivalAwardUnit>();
    public Transform root;

    /// <summary>
    /// Zero-based index of the selected task group; CurTaskType turns it into the one-based value
    /// stored in each task's index.
    /// </summary>
    private int curTaskIndex = 0;
    /// <summary>
    /// Red-dot objects for the three group buttons; RefreshTask indexes the first three entries, so
    /// the list needs at least three.
    /// </summary>
    public List<GameObject> tipInfo = new List<GameObject>();

    #region implemented abstract members of View

    public Transform AwardRoot;
    public UILabel remainTime;
    public UISprite progress;
    public UISprite title;
    public UILabel btnLabel;

    private ItemView item;

    public void Awake()
    {
        curTaskIndex = 0;
        // Starts the group buttons with the first group selected, matching curTaskIndex = 0.
        btns.Init(curTaskIndex, "common_frame_bg", "Fostering_item-list");
        // The award unit is only a template: it stays hidden and RefreshView shows clones made
        // under root.
        awardUnit.Go.SetActive(false);

        title.MakePixelPerfect();


        int count = StaticDatar.GetSingle().m_carnivalTask_dic.Count;
        Single<EventManager>.Instance.AddListener<string>("CARNIVAL_RECEIVE", CarnivalTaskReceive);
    }

    /// <summary>
    /// Sends the task id with the session cookie; on reply it syncs user data and marks the id as
    /// claimed under the "carnivalTask" key, which RefreshTask, ShowNotification and the nodes all
    /// read.
    /// </summary>
    void CarnivalTaskReceive(string id)
    {
        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", (string)GameInfo.Cookie);
        args.AddParam("id", id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CARNIVAL_TASK,
        args, (msgId, msg) =>
        {
            NetMsg netMsg = msg as NetMsg;
            GameInfo.SyncUserDataAndShow(netMsg.cache, true);

            Single<DynamicData>.Instance.SetReceivedExtend("carnivalTask", id);
        });
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override void RefreshView()
    {
        tabViewHelper.Init(StaticDatar.GetSingle().m_carnival_list);
        RefreshTask();

        // The id of the final step entry is the full-progress target, so progress.fillAmount
        // reaches 1 once curStep equals it.
        int maxStep = StaticDatar.GetSingle().m_carnivalStep_dic.ElementAt(StaticDatar.GetSingle().m_carnivalStep_dic.Count - 1).id;
        int curStep = Single<DynamicData>.Instance.GetCompNumExtend("carnivalTask");

        // awardStep becomes the first step, in dictionary order, that has been reached but not
        // claimed; it stays 0 when none exists. Example: with step ids 10, 20 and 30, curStep 25
        // and step 10 already claimed, awardStep is 20.
        awardStep = 0;
        for (int i = 0; i < StaticDatar.GetSingle().m_carnivalStep_dic.Count; i++)
        {
            int id = StaticDatar.GetSingle().m_carnivalStep_dic.ElementAt(i).id;
            if (awardStep == 0 && id <= curStep && !Single<DynamicData>.Instance.isReceivedExtend("carnivalStep", id.ToString()))
            {
                awardStep = id;
                break;
            }
        }

        int lastStep = StaticDatar.GetSingle().m_carnivalStep_list[StaticDatar.GetSingle().m_carnivalStep_list.Count - 1].id;
        // Everything counts as received only when the last step has been reached and also claimed;
        // otherwise the button reads "receive". Example: with curStep 25 and a last step of 30,
        // the button reads "receive".
        bool allReceived = lastStep <= curStep && Single<DynamicData>.Instance.isReceivedExtend("carnivalStep", lastStep.ToString());

        if (allReceived)
        {
            btnLabel.text = Localization.Get("received");
        }
        else
        {
            btnLabel.text = Localization.Get("receive");
        }

        // Float division, so curStep 25 over maxStep 30 gives a fill of about 0.83.
        progress.fillAmount = (float)curStep / (float)maxStep;

        // The claim button is enabled and its tip is shown only while a reached, unclaimed step
        // exists.
        Utility.SetBtnState(receiveBtn, awardStep > 0);
        TipInfo.SetActive(awardStep > 0);

        curTaskLbl.text = curStep.ToString();

        int key = 0;
        // Award units grow lazily as a pool, so later refreshes reuse earlier clones. Each unit is
        // told its own step id and the target step.
        for (int i = 0; i < StaticDatar.GetSingle().m_carnivalStep_dic.Count; i++)
        {
            if (i >= units.Count)
            {
                GameObject unit = Single<UIHandler>.Instance.Instantiate(awardUnit.Go, root);
                unit.SetActive(true);
                units.Add(unit.GetComponent<CarnivalAwardUnit>());
            }

            key = StaticDatar.GetSingle().m_carnivalStep_dic.ElementAt(i).id;
            units[i].SetInfo(key, maxStep);
        }

        // After the loop, key holds the id of the last step, so the icon shows that step's first
        // reward item.
        JDcarnivalStep step = StaticDatar.GetSingle().m_carnivalStep_dic.GetElement(key);
        ItemModel model = GameInfo.GetItemModeById(step.item[0].key, step.item[0].num);
        // The reward ItemView is created and parented only on the first refresh; later refreshes
        // just re-initialize it.
        if (item == null)
        {
            GameObject itemObj = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
            item = itemObj.GetComponent<ItemView>();
            item.SetDepth(10);
            item.CachedTrans.parent = AwardRoot;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one * 0.8f;
        }
        item.gameObject.SetActive(true);
        item.Initialize(model);
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    #endregion
    void OnEnable()
    {
        DateTime endDate = Single<CarnivalData>.Instance.EndDate;
        TimeSpan ts = endDate - ServerTime.Now;
        // With at least one whole day left, the text is set once. Otherwise a one-second loop
        // keeps it current, and OnDisable removes that loop by the same name.
        if (ts.Days >= 1)
        {
            remainTime.text = Utility.GetShortRemainTime(endDate);
        }
        else
        {
            Single<TimerMgr>.Instance.GlobalLoop("CARNIVAL_TIMER", 1, () =>
                {
                    remainTime.text = Utility.GetShortRemainTime(endDate);
                });
        }
        Single<EventManager>.Instance.AddListener<int>("SwitchGroupBtn", SwitchTaskIndex);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<string>("CARNIVAL_RECEIVE", CarnivalTaskReceive);
    }

    void OnDisable()
    {
        Single<TimerMgr>.Instance.Remove("CARNIVAL_TIMER");

        Single<EventManager>.Instance.RemoveListener<int>("SwitchGroupBtn", SwitchTaskIndex);
    }

    /// <summary>
    /// Sets a red dot when any reached step is unclaimed, or when any task on an unlocked day is
    /// complete but unclaimed. It broadcasts "!" or an empty string on TAG_CarnivalPage and returns
    /// whether the dot is shown.
    /// </summary>
    public static bool ShowNotification()
    {
        string reddot = string.Empty;

        int curStep = Single<DynamicData>.Instance.GetCompNumExtend("carnivalTask");
        // Step rewards are checked only once some progress exists, so curStep 0 goes straight to
        // the task scan.
        if (curStep > 0)
        {
            for (int i = 0; i < StaticDatar.GetSingle().m_carnivalStep_dic.Count; i++)
            {
                int id = StaticDatar.GetSingle().m_carnivalStep_dic.ElementAt(i).id;
                if (id <= curStep && !Single<DynamicData>.Instance.isReceivedExtend("carnivalStep", id.ToString()))
                {
                    reddot = "!";
                    break;
                }
            }
        }

        if (reddot != "!")
        {
            int totalDays = Single<CarnivalData>.Instance.TotalDays;
            for (int i = 0; i < StaticDatar.GetSingle().m_carnivalTask_list.Count; i++)
            {
                JDcarnivalTask jd = StaticDatar.GetSingle().m_carnivalTask_list[i];
                // The scan stops at the first task whose day is beyond TotalDays, so tasks listed
                // after it are never checked.
                if (totalDays < jd.day)
                {
                    break;
                }
                bool complete = Single<AchievementData>.Instance.CheckComplete(jd.tar, jd.type, jd.key);
                if (complete && !Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", jd.id.ToString()))
                {
                    reddot = "!";
                    break;
                }
            }
        }

        Single<EventManager>.Instance.SendEvent<string>("TAG_CarnivalPage", reddot);

        return reddot == "!";
    }

    /// <summary>
    /// Sort order for the task list: unclaimed tasks come before claimed ones, and ties are ordered
    /// by ascending id. Example: claimed 3 and unclaimed 5 sort as 5, 3; two unclaimed tasks 7 and
    /// 4 sort as 4, 7.
    /// </summary>
    int _comp(object _l, object _r)
    {
        string lid = (_l as JDcarnivalTask).id.ToString();
        string rid = (_r as JDcarnivalTask).id.ToString();

        if (Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", lid) && !Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", rid))
        {
            return 1;
        }
        else if (!Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", lid) && Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", rid))
        {
            return -1;
        }

        return (_l as JDcarnivalTask).id.CompareTo((_r as JDcarnivalTask).id);
    }

    public int CurTaskType
    {
        get
        {
            return curTaskIndex + 1;
        }
    }

    /// <summary>
    /// The day comes from the selected tab's data. jd.index - 1 picks one of three dot slots, so a
    /// task index outside 1..3 would go out of range.
    /// </summary>
    void RefreshTask()
    {
        int day = (tabViewHelper.Data[tabViewHelper.SelectIndex] as JDcarnival).id;

        List<bool> showDot = new List<bool> { false, false, false };
        List<JDcarnivalTask> list = Single<CarnivalData>.Instance.CarnivalTask.GetElement(day);
        for (int i = 0; i < list.Count; i++)
        {
            JDcarnivalTask jd = list[i];
            bool complete = Single<AchievementData>.Instance.CheckComplete(jd.tar, jd.type, jd.key);
            if (complete && !Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", jd.id.ToString()))
            {
                showDot[jd.index - 1] = true;
            }
        }

        for (int i = 0; i < showDot.Count; i++)
        {
            tipInfo[i].SetActive(showDot[i]);
        }

        // Refills the content list from the full task table. Each task of the day renames its
        // group button, and only tasks whose group matches CurTaskType are listed.
        contentViewHelper.Data.Clear();
        for (int i = 0; i < StaticDatar.GetSingle().m_carnivalTask_list.Count; i++)
        {
            if (StaticDatar.GetSingle().m_carnivalTask_list[i].day == day)
            {
                if (btns.labels[StaticDatar.GetSingle().m_carnivalTask_list[i].index - 1].text != StaticDatar.GetSingle().m_carnivalTask_list[i].name)
                {
                    btns.labels[StaticDatar.GetSingle().m_carnivalTask_list[i].index - 1].text = StaticDatar.GetSingle().m_carnivalTask_list[i].name;
                }

                if (StaticDatar.GetSingle().m_carnivalTask_list[i].index == CurTaskType)
                {
                    contentViewHelper.Data.Add(StaticDatar.GetSingle().m_carnivalTask_list[i]);
                }
            }
        }
        contentViewHelper.Data.Sort(_comp);

        // A set Pop keeps the current scroll offset once and is then cleared; otherwise the list
        // scrolls back to the first entry.
        if (Pop)
        {
            contentViewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
            Pop = false;
        }
        else
        {
            contentViewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        }
    }

    /// <summary>
    /// Written by RefreshView and read by ReceiveAward; 0 means no step can be claimed.
    /// </summary>
    int awardStep = 0;

    /// <summary>
    /// Requests the step chosen in awardStep and, on reply, syncs user data and marks that step as
    /// claimed under "carnivalStep".
    /// </summary>
    public void ReceiveAward()
    {
        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", (string)GameInfo.Cookie);
        args.AddParam("id", awardStep);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CARNIVAL_STEP,
        args, (msgId, msg) =>
        {
            NetMsg netMsg = msg as NetMsg;
            GameInfo.SyncUserDataAndShow(netMsg.cache, true);

            Single<DynamicData>.Instance.SetReceivedExtend("carnivalStep", awardStep.ToString());
        });
    }

    /// <summary>
    /// Handler for the SwitchGroupBtn event: it stores the zero-based group index and rebuilds only
    /// the task list.
    /// </summary>
    void SwitchTaskIndex(int index)
    {
        curTaskIndex = index;
        RefreshTask();
    }
}
