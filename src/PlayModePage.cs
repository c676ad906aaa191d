/*
 * Page listing play-mode entries as a grid of ModeAccessNode icons. RefreshView first calls
 * UpdateLimitAndInfo, which recomputes each entry's lock state and info text from player level,
 * top passed stage, adventure-event schedules and per-mode counters. It then reuses nodes or
 * clones them from the hidden template, hides surplus nodes and repositions the grid. While
 * enabled, the page reruns RefreshView on AdvEventRecordUpdate, and it fires the guide's EndAni
 * checkpoint itself unless some node will play its unlock animation.
 */
using GameCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayModePageModel 
{
    /// <summary>
    /// Entries in display order; RefreshView binds entry i to pooled node i.
    /// </summary>
    public List<ModeAccessModel> AccessPoints = new List<ModeAccessModel>();
	public string	Title = string.Empty;
}

public class PlayModePage : View
{
    /// <summary>
    /// 标题
    /// </summary>
    [UIComponent("TitleLabel")]
    public UILabel mTitleLabel;
    /// <summary>
    /// 容器
    /// </summary>
    [UIComponent("Grid")]
    public UIGrid mGrid;

    /// <summary>
    /// icon图标控件
    /// </summary>
    [UIComponent("ModeAccessNode")] 
    public GameObject mModeAccessModeObj;
    /// <summary>
    /// mode图标的脚本
    /// </summary>
    protected ModeAccessNode mModeAccessMode;
    /// <summary>
    /// 列表
    /// </summary>
    protected List<ModeAccessNode> mModeAccessViewList = new List<ModeAccessNode>();
    /// <summary>
    /// 值
    /// </summary>
    public PlayModePageModel PageModel = new PlayModePageModel();

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The template gets its ModeAccessNode here and is hidden, and RefreshView clones it,
    /// component included, for each entry.
    /// </summary>
    void Awake()
    {   
        UIComponentAttribute.InitComponents(gameObject, this);
        mModeAccessModeObj.AddComponent<ModeAccessNode>(); 
        mModeAccessModeObj.SetActive(false);
    }

    /// <summary>
    /// Paired with OnDisable so only an enabled page refreshes on adventure-event record updates.
    /// </summary>
    void OnEnable()
    {
        Single<EventManager>.Instance.AddListener("AdvEventRecordUpdate", RefreshView);
    }

    void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener("AdvEventRecordUpdate", RefreshView);
    }

    private void UpdateLimitAndInfo(PlayModePageModel modePageModel)
    {
        if (modePageModel == null)
        {
            return;
        }

        for (int i = 0; i < modePageModel.AccessPoints.Count; i++)
        {
            ModeAccessModel model = modePageModel.AccessPoints[i];
            // Entries whose ReleatedInfo is a string use it as the system-open key; others fall
            // back to RelatedPageName.
            string page = model.ReleatedInfo as string;
            if (string.IsNullOrEmpty(page))
            {
                page = model.RelatedPageName;
            }

            JDSystemOpen sysRow = GameInfo.PageRightDic.GetElement(page);
            // A positive id means the page has an unlock rule, and each limit holds the required
            // value only while the player is below it. For example, lv 20 at player level 15 gives
            // LevelLimit '20', and gkid 305 with top passed stage 210 gives a StageLimit formatted
            // from 3 and 5.
            if (sysRow.id > 0)
            {
                int level = GameInfo.UserInfo.Level < sysRow.lv ? sysRow.lv : 0;
                int stage = Single<RiskState>.Instance.TopPassStageID < sysRow.gkid ? sysRow.gkid : 0;

                model.LevelLimit = level > 0 ? level.ToString() : string.Empty;
                model.StageLimit = stage > 0 ? Localization.Format("PassStage", (sysRow.gkid / 100), (sysRow.gkid % 100)) : string.Empty;
                model.IsLocked = (level > 0 || stage > 0);
                model.Infomation = string.Empty;
            }
            else
            {
                model.IsLocked = false;
                model.Infomation = string.Empty;
            }

            // adventure event
            if (model.isAdventureEvent)
            {
                // A pending next open time locks the entry and shows when it opens. On the same
                // day the text is '[num]time &[normal]' plus the open text; for more than one day
                // ahead it uses the weekday name, and otherwise Tomorrow. The continue keeps this
                // text by skipping the id switch.
                List<JDevent> events = model.ReleatedInfo as List<JDevent>;
                DateTime dt = AdvEventHelper.NextOpenTime(events);
                if (dt != DateTime.MinValue)
                {
                    model.IsLocked = true;
                    if (dt.Date != ServerTime.Now.Date)
                    {
                        int dayOfWeek = (dt.Date - ServerTime.Now.Date).Days;
                        if (dayOfWeek > 1)
                        {
                            model.Infomation = string.Format("[normal]{0} &[num]{1}", Utility.GetWeekDayString((int)dt.DayOfWeek), dt.TimeOfDay.ToStringHourWithoutS(TimeFormatType.Digital));
                        }
                        else
                        {
                            model.Infomation = string.Format("[normal]{0} &[num]{1}", Localization.Get("Tomorrow"), dt.TimeOfDay.ToStringHourWithoutS(TimeFormatType.Digital));
                        }
                    }
                    else
                    {
                        model.Infomation = string.Format("[num]{0} &[normal]{1}", dt.TimeOfDay.ToStringHourWithoutS(TimeFormatType.Digital), Localization.Get("AdvEventOpen"));
                    }
                    continue;
                }
                else
                {
                    // The text shows counts[1] - counts[0] over counts[1], so 2 and 5 give '3/5'.
                    List<int> counts = AdvEventHelper.ChallengeTimes(events);
                    if (counts[1] > 0)
                    {
                        model.Infomation = Localization.Get("count:") + (counts[1] - counts[0]) + "/" + counts[1];
                    }
                    else if (model.Name.Equals(Localization.Get(4162)))
                    {
                        model.Infomation = "[normal] " + Localization.Get(4544);
                    }
                    else
                    {
                        model.Infomation = string.Empty;
                    }
                }
            }

            // These ids replace any text set above with a live counter; an unlocked adventure
            // event with id 35 reaches here and gets the layer count.
            if (model.id > 0)
            {
                switch (model.id)
                {
                    case 1:
                        model.Infomation = Localization.Get("remainenergy") + GameInfo.Power;
                        break;
                    case 3:
                        model.Infomation = Localization.Get("count:") + Single<UnderState>.Instance.CountInfo;
                        break;

                    case 4:
                        model.Infomation = Localization.Get("count:") + Single<GameInfo>.Instance.OfflinePvpInfo;
                        break;

                    case 7:
                        model.Infomation = Single<ArenaState>.Instance.Open() ? Localization.Get("openNow") : string.Empty;
                        break;

                    case 10:
                        model.Infomation = Localization.Get("honors:") + Single<GameInfo>.Instance.HonorInfo;
                        break;

                    case 35:
                        model.Infomation = Localization.Get("layers:") + Single<AdventureKinData>.Instance.JDNum + "/" + StaticDatar.GetSingle().m_juedou_list.Count;
                        break;

                }
            }
        }
    }

    public override void RefreshView()
    {
        base.RefreshView();

        UpdateLimitAndInfo(PageModel);

        mTitleLabel.text = PageModel.Title;
        // If no entry's id waits for a first-open animation, EndAni is fired below; otherwise
        // ModeAccessNode.PlayAnim fires it when its animation ends.
        bool isNode = false;
        for (int i = 0; i < PageModel.AccessPoints.Count; ++i)
        {
            // Nodes are cloned from the template under the same parent only when needed, and kept
            // for later refreshes.
            if (mModeAccessViewList.Count <= i)
            {
                mModeAccessViewList.Add(Single<UIHandler>.Instance.Instantiate(mModeAccessModeObj, mModeAccessModeObj.transform.parent).GetComponent<ModeAccessNode>());
            }

            mModeAccessViewList[i].gameObject.SetActive(true);
            mModeAccessViewList[i].Initialize(PageModel.AccessPoints[i]);
            if (!isNode)
            {
                if (Single<GuideCenter>.Instance.openAnimid.Contains(PageModel.AccessPoints[i].id))
                {
                    isNode = true;
                }
            }
        }

        // Nodes beyond the current entry count are hidden, not destroyed.
        for (int i = PageModel.AccessPoints.Count; i < mModeAccessViewList.Count; ++i)
        {
            mModeAccessViewList[i].gameObject.SetActive(false);
        }
        // Lays out the grid only after every node's active state is final.
        mGrid.Reposition();
        //resize bg of content
        if (gameObject.GetComponent<PVEPlayModePage>() != null)
        {
            gameObject.GetComponent<PVEPlayModePage>().Resizer.Resize();
        }
        if (!isNode)
        {
            Single<GuideCenter>.Instance.CheckPoint("EndAni");
        }
    }
}
