/*
 * Shows the world-tree stage list and the details panel for the selected stage. Each refresh path
 * first picks CurSelectStageId, then rebuilds the models from the static table through
 * DifficultyFilter and StageModelConvertor. It reloads the pool list and passes the selected
 * model's star count to the details panel. The convertor also sets mCurStageModel and
 * mAimStageIndex as side effects, so both are valid only after a rebuild. RefreshView picks the
 * path from the page argument, and stage clicks arrive as WorldTreeStageClick events registered in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameCore;

public class WorldTreePage : View
{
    [UIComponent("StagePoolList")]
    private UIPoolList mStagePoolList;
    [UIComponent("StageNode")]
    private GameObject mStageNodeObj;

    [UIComponent("BackCurrentButton")]
    private UIButton mBackCurrentButton;
    [UIComponent("ScoreboardButton")]
    private UIButton mScoreboardButton;
    [UIComponent("GuideBtn")]
    private GameObject mGuideBtnObj;
    [UIComponent("Notification")]
    private GameObject mNotificationObj;
    [UIComponent("StarCountLabel")]
    private UILabel mStarCountLabel;
    [UIComponent("DailyRewrad")]
    private GameObject mDailyRewardObj;

    [UIComponent("StageDetailsNode")]
    private GameObject mStageDetailsObj;
    private WorldTreeStageDetails mStageDetails;


    private List<WorldTreeStageModel> mStageModelList = new List<WorldTreeStageModel>();
    private int mEndStageId;
    private int mAimStageIndex = 0;

    /// <summary>
    /// Static, so the selection outlives the page object; Awake resets it whenever the table has
    /// entries.
    /// </summary>
    public static int CurSelectStageId = 2;
    private WorldTreeStageModel mCurStageModel;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        WorldTreeStageNode stageNode = mStageNodeObj.AddComponent<WorldTreeStageNode>();
        mStageNodeObj.SetActive(false);

        // Sorts the shared table in place by id descending, so index 0 holds the highest id and
        // gives mEndStageId. The default selection comes from the entry just before the lowest id,
        // which needs at least two entries.
        StaticDatar.G.m_wtree_list.Sort((JDwtree e1, JDwtree e2) => { return e2.id - e1.id; });
        if (StaticDatar.G.m_wtree_list.Count > 0)
        {
            mEndStageId = StaticDatar.G.m_wtree_list[0].StageId();
            CurSelectStageId = StaticDatar.G.m_wtree_list[StaticDatar.G.m_wtree_list.Count - 2].StageId();
        }

        mStageDetails = mStageDetailsObj.AddComponent<WorldTreeStageDetails>();
        EventDelegate.Set(mBackCurrentButton.onClick, AimCurStage);
        EventDelegate.Set(mScoreboardButton.onClick, OnScoreboard);
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, (int)ELayerMask.Unit, Components);
        Single<UIHandler>.Instance.AddControl("WorldTreePage", "TopBar", (int)EUnitCtrl.BelongTo, null);

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;
        UIEventListener.Get(mDailyRewardObj).onClick = OnReward;

        Single<EventManager>.Instance.AddListener<int>("WorldTreeStageClick", OnStageClick);
    }

    public override void RefreshView()
    {
        PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("WorldTreePage");
        // A first token that parses as an int aims at that stage and returns early, skipping the
        // arg-based paths and SetMainCity.
        string[] tokens = pageInfo.arg.Split('&');
        if (tokens.Length > 0 && !string.IsNullOrEmpty(tokens[0]))
        {
            int stageId = 0;
            if (Int32.TryParse(tokens[0], out stageId))
            {
                mStarCountLabel.text = WorldTreeHelper.StarCount.ToString();
                mNotificationObj.SetActive(GameInfo.UserInfo.record.GetVal("dayWtreeBox") == 0 && WorldTreeHelper.StarCount > 0);
                AimStage(stageId);
                return;
            }
        }
        mStarCountLabel.text = WorldTreeHelper.StarCount.ToString();
        mNotificationObj.SetActive(GameInfo.UserInfo.record.GetVal("dayWtreeBox") == 0 && WorldTreeHelper.StarCount > 0);
        // This arg is the view's own field, not pageInfo.arg; clearing it below sends the next
        // refresh down the plain path.
        if (arg == "refresh")
        {
            AimCurStage();
        }
        else if (arg == "continue")
        {
            RefreshViewContinue();
        }
        else
        {
            RefreshViewWithoutAim();
        }
        World.GetSingle().SetMainCity(false);
        arg = string.Empty;
    }

    /// <summary>
    /// When the current stage differs from the last fought one, steps CurFightStageId forward until
    /// it reaches a stage with fewer than 3 stars, clamped to mEndStageId and CurStageId so the
    /// loop stops at either bound. Example: fought 4, stages 5 and 6 have 3 stars, stage 7 has 1,
    /// so 7 is selected. CurFightStageId keeps the advanced value.
    /// </summary>
    private void RefreshViewContinue()
    {
        if (WorldTreeHelper.CurStageId != WorldTreeHelper.CurFightStageId)
        {
            // 寻找挑战而未获三星的
            int id = 0;
            int star = 0;

            do
            {
                WorldTreeHelper.CurFightStageId += 1;
                id = Mathf.Min(mEndStageId, Mathf.Min(WorldTreeHelper.CurFightStageId, WorldTreeHelper.CurStageId));
                star = Convert.ToInt32(Single<AchievementData>.Instance.GetNumByAchieveType(6000, new List<int>() { id }));
            }
            // 排除当前关卡未挑战的情况
            while (star >= 3 && (id < mEndStageId && id < WorldTreeHelper.CurStageId));

            CurSelectStageId = id;
        }

        StaticDatar.G.m_wtree_list.ConvertToListWithIndex<JDwtree, WorldTreeStageModel>(ref mStageModelList, StageModelConvertor, DifficultyFilter);
        mStagePoolList.Initialize(mStageModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);

        // mCurStageModel is assigned by the convertor only when it meets the selected stage;
        // otherwise it keeps its earlier value.
        int StarNum = mCurStageModel.StarNum;
        mStageDetails.SetInfo(CurSelectStageId, StarNum);
    }

    private void RefreshViewWithoutAim()
    {
        StaticDatar.G.m_wtree_list.ConvertToListWithIndex<JDwtree, WorldTreeStageModel>(ref mStageModelList, StageModelConvertor, DifficultyFilter);
        mStagePoolList.Initialize(mStageModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);

        int StarNum = mCurStageModel.StarNum;
        mStageDetails.SetInfo(CurSelectStageId, StarNum);
    }

    private void AimCurStage()
    {
        // Selects the current stage clamped to the last stage, rebuilds with the scroll reset,
        // then aims at the index this rebuild just computed.
        CurSelectStageId = Mathf.Min(mEndStageId, WorldTreeHelper.CurStageId);
        StaticDatar.G.m_wtree_list.ConvertToListWithIndex<JDwtree, WorldTreeStageModel>(ref mStageModelList, StageModelConvertor, DifficultyFilter);
        mStagePoolList.Initialize(mStageModelList, UIPoolList.E_ScrollOption.ResetToZero);

        mStagePoolList.AimItem(mAimStageIndex);
        int StarNum = mCurStageModel.StarNum;
        mStageDetails.SetInfo(CurSelectStageId, StarNum);
    }

    /// <summary>
    /// Fills one model per filtered entry. Stages at or below CurStageId count as passed, the dot
    /// animation marks the last passed stage, and StyleIndex cycles 0–3 (stage 6 gives 1).
    /// </summary>
    private void StageModelConvertor(JDwtree data, WorldTreeStageModel target, int index)
    {
        if (data.StageId() == Mathf.Min(mEndStageId, WorldTreeHelper.CurStageId))
        {
            // The scroll target is mEndStageId - stage - 3, floored at 0, so end 50 with current
            // stage 20 gives 27.
            mAimStageIndex = Mathf.Max(0, mEndStageId - data.StageId() - 3);
        }
        target.IsLastStage = data.StageId() == WorldTreeHelper.CurStageId;
        target.IsPassed = data.StageId() <= WorldTreeHelper.CurStageId;
        target.IsSelected = data.StageId() == CurSelectStageId;
        target.PlayDotAnim = data.StageId() == WorldTreeHelper.PassedStageId;
        target.StageNumber = data.StageId();
        target.StyleIndex = (data.StageId() - 1) % 4;
        target.IsEndStage = data.StageId() == mEndStageId;
        target.StarNum = Convert.ToInt32(Single<AchievementData>.Instance.GetNumByAchieveType(6000, new List<int>() { data.StageId() }));

        if (target.IsSelected)
        {
            mCurStageModel = target;
        }
    }

    /// <summary>
    /// Keeps ids of 20000 and above, which under the 10000 * difficulty + stage scheme means
    /// difficulty 2 and higher.
    /// </summary>
    private bool DifficultyFilter(JDwtree data, int index)
    {
        return data.id >= 20000;
    }

    /// <summary>
    /// Falls back to stage 1 when no difficulty-1 entry (10000 + stage) exists, then rebuilds
    /// without scrolling.
    /// </summary>
    private void OnStageClick(int stageId)
    {
        CurSelectStageId = stageId;
        if (!StaticDatar.G.m_wtree_dic.ContainsKey(10000 + CurSelectStageId))
        {
            CurSelectStageId = 1;
        }

        RefreshViewWithoutAim();
    }

    /// <summary>
    /// Selects, rebuilds and scrolls to the given stage, falling back to 1 when 10000 + stage has
    /// no entry. A requested stage of 0 also opens the reward page. Clearing pageInfo.arg keeps the
    /// next RefreshView from aiming here again.
    /// </summary>
    private void AimStage(int stageId)
    {
        CurSelectStageId = stageId;
        if (!StaticDatar.G.m_wtree_dic.ContainsKey(10000 + CurSelectStageId))
        {
            CurSelectStageId = 1;
        }
        StaticDatar.G.m_wtree_list.ConvertToListWithIndex<JDwtree, WorldTreeStageModel>(ref mStageModelList, StageModelConvertor, DifficultyFilter);
        mStagePoolList.Initialize(mStageModelList, UIPoolList.E_ScrollOption.ResetToZero);
        int StarNum = mCurStageModel.StarNum;
        mStageDetails.SetInfo(CurSelectStageId, StarNum);

        mAimStageIndex = Mathf.Max(0, mEndStageId - CurSelectStageId - 3);
        mStagePoolList.AimItem(mAimStageIndex);

        if (stageId == 0)
        {
            Single<UIHandler>.Instance.ShowPage("WorldTreeRewardPage");
        }

        PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("WorldTreePage");
        pageInfo.arg = string.Empty;
    }

    private void OnScoreboard()
    {
        Single<UIHandler>.Instance.ShowPage("WorldTreeScoreboardPage");
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(21);
    }

    private void OnReward(GameObject go)
    {
        Single<UIHandler>.Instance.ShowPage("WorldTreeRewardPage");
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("WorldTreeStageClick", OnStageClick);
    }

    public static bool ShowNotification()
    {
        // The badge appears only when the page is open to the player, the daily box is unclaimed
        // and at least one star has been earned.
        JDSystemOpen sysBase = GameInfo.PageRightDic.GetElement("WorldTreePage");
        if (!BasicHelper.IsOpen(sysBase))
        {
            return false;
        }
        return GameInfo.UserInfo.record.GetVal("dayWtreeBox") == 0 && WorldTreeHelper.StarCount > 0;
    }

    /// <summary>
    /// For a numeric argument, returns "canEnter&amp;message&amp;notOpenText", judged at difficulty
    /// 1 only; a non-numeric argument gives an empty string. Message 4919 receives the entry id, or
    /// an empty string when 10000 + stage is missing.
    /// </summary>
    public static string CheckIn(string arg)
    {
        int stageId = 0;
        if (!Int32.TryParse(arg, out stageId))
        {
            return string.Empty;
        }

        int diff = 1;
        JDwtree tWtree = StaticDatar.G.m_wtree_dic.ContainsKey(diff * 10000 + stageId) ? StaticDatar.G.m_wtree_dic[diff * 10000 + stageId] : null;
        string result = string.Empty;
        result += WorldTreeStageDetails.CanEnter(stageId, diff) ? "true" : "false";
        result = result + "&" + Localization.Get(4919, tWtree != null ? tWtree.id.ToString() : string.Empty);
        result = result + "&" + Localization.Get("StageNotOpen");
        return result;
    }
}
