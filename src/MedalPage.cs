/*
 * Shows the player's medal level, the tasks of that level with their rewards and progress, and the
 * attribute bonuses earned so far, and lets the player submit tasks or upgrade. SyncUI does the
 * work and runs from RefreshView, after TaskHelper.UpdateTaskList calls back, and on the
 * "ReputationSyncUI" event. It compares the level with mLastLevel to decide whether to play a star
 * animation, and otherwise rebuilds the task and attribute lists. MedalTaskModelConvertor fills
 * each task row and counts finished tasks, and SyncUI uses that count for the total progress and
 * the upgrade button.
 */
using UnityEngine;
using System.Collections.Generic;

public class MedalPage : GameCore.View
{
    #region UIComponent

    int mCurMedalId;

    [UIComponent("StarState", UIComponentAttribute.E_KeyType.Name)]
    GameObject mReputationUnitObj;
    ReputationUnit mReputationUnit;


    [UIComponent("TaskHeadLabel", UIComponentAttribute.E_KeyType.Name)]
    UILabel mTaskHeadLabel;

    [UIComponent("AttrEffectNode", UIComponentAttribute.E_KeyType.Name)]
    GameObject mAttrEffectNodeObj;


    [UIComponent("AttrPoolList", UIComponentAttribute.E_KeyType.Name)]
    UIPoolList mAttrPoolList;

    [UIComponent("CloseButton", UIComponentAttribute.E_KeyType.Name)]
    UIButton mCloseButton;

    [UIComponent("TaskPoolList", UIComponentAttribute.E_KeyType.Name)]
    UIPoolList mTaskPoolList;

    [UIComponent("TaskNode", UIComponentAttribute.E_KeyType.Name)]
    GameObject mTaskNodeObj;

    [UIComponent("TotalProgress", UIComponentAttribute.E_KeyType.Name)]
    UIProgressBar mTotalProgress;

    [UIComponent("TotalProgressLabel", UIComponentAttribute.E_KeyType.Name)]
    UILabel mTotalProgressLabel;

    [UIComponent("UpgradeButton", UIComponentAttribute.E_KeyType.Name)]
    BtnView mUpgradeButton;


    [UIComponent("TotalProgressSection", UIComponentAttribute.E_KeyType.Name)]
    GameObject mTotalProgressObj;

    [UIComponent("Offset/CurMedal/UI_MedalPage_star/UI_MedalPage_star", UIComponentAttribute.E_KeyType.Hierarchy)]
    GameObject mStarEffectObj;

    [UIComponent("Offset/CurMedal/UI_MedalPage_star_UP/UI_MedalPage_star_UP", UIComponentAttribute.E_KeyType.Hierarchy)]
    GameObject mStarEffectObj2;

    [UIComponent("StarLightAnim", UIComponentAttribute.E_KeyType.Name)]
    UIAnimController mStarLightAnim;

    [UIComponent("StarLightAnim2", UIComponentAttribute.E_KeyType.Name)]
    UIAnimController mStarLightAnim2;


    [UIComponent("NoAttrLabel", UIComponentAttribute.E_KeyType.Name)]
    GameObject mNoAttrLabelObj;

    [UIComponent("MaxLvLabel", UIComponentAttribute.E_KeyType.Name)]
    GameObject mMaxLvLabelObj;


    #endregion

    #region Fields

    List<EffectNodeModel> mAttrModelList = new List<EffectNodeModel>();


    BtnModel mUpgradeButtonModel = new BtnModel();

    List<AttrEffect> mAttrEffects = new List<AttrEffect>();

    EventDelegate mGoBtnDelegate;

    List<MedalTaskItemModel> mTaskModelList = new List<MedalTaskItemModel>();

    List<JDtask> mTaskInfoList = new List<JDtask>();

    /// <summary>
    /// -1 means no level has been seen yet, so SyncUI records the level without animating.
    /// </summary>
    int mLastLevel = -1;
    int mCurTaskId;
    int mNextTaskId;
    /// <summary>
    /// Set to the index of each masked row, so it ends as the last masked index; SyncUI resets it
    /// to int.MaxValue before every rebuild.
    /// </summary>
    int mNextTaskIndex;



    /// <summary>
    /// Rebuilt on each sync: it starts at 0, MedalTaskModelConvertor adds one per row and takes one
    /// back for the current task and for every masked task.
    /// </summary>
    int mFinishedTaskCount;

    /// <summary>
    /// Counts upgrade clicks since the last submit; only the first click of a burst sends a
    /// request.
    /// </summary>
    int mUpgradeRequests;


    bool InputLocked;
    #endregion

    #region Properties



    public override bool FullScreen
    {
        get
        {
            return false;
        }

    }
    #endregion

    #region InnerMethods

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        mReputationUnit = mReputationUnitObj.AddComponent<ReputationUnit>();


        mAttrEffectNodeObj.AddComponent<EffectNode>();
        mAttrEffectNodeObj.SetActive(false);

        EventDelegate.Set(mCloseButton.onClick, () => { Single<GameCore.UIHandler>.Instance.ShowLastPage(); });

        mTaskNodeObj.AddComponent<MedalTaskItemView>();
        mTaskNodeObj.SetActive(false);

        // One delegate is shared by every task row's go button, so OnBtnClick finds the pressed
        // row through UIPoolListNode.s_current.
        mGoBtnDelegate = new EventDelegate(OnBtnClick);


        mUpgradeButtonModel.LabelMsg = Localization.Get("MedalUpgradeBtn");

        mUpgradeButtonModel.EventHandler = new EventDelegate(OnUpgrade);

        // Starts disabled until SyncUI finds every task of the level finished.
        mUpgradeButtonModel.IsActived = false;

        mUpgradeButton.Initialize(mUpgradeButtonModel);


        // Added in Awake and removed only in OnDestroy, so these events reach the page even while
        // it is hidden.
        Single<GameCore.EventManager>.Instance.AddListener("ReputationSyncUI", SyncUI);
        Single<GameCore.EventManager>.Instance.AddListener("InputLock", InputLock);
        Single<GameCore.EventManager>.Instance.AddListener("InputUnlock", InputUnlock);
        Single<GameCore.EventManager>.Instance.AddListener("Login", OnLogin);




    }

    public override void RefreshView()
    {
        base.RefreshView();
        SyncUI();
        // The page is drawn at once from cached data and drawn again when the task list update
        // calls back.
        TaskHelper.UpdateTaskList(SyncUI);
    }

    void SyncUI()
    {
        if (mLastLevel < 0)
        {
            mLastLevel = GameCore.GameInfo.UserInfo.MedalLv;
        }


        mCurMedalId = GameCore.GameInfo.UserInfo.MedalLv;
        // The star slot cycles through five positions: level 7 gives index 1, level 5 gives 4, and
        // level 0 uses slot 0.
        int starIndex = mCurMedalId > 0 ? (mCurMedalId - 1) % 5 : 0;
        mStarEffectObj.transform.position = mReputationUnit.GetStarPosition(starIndex);
        var medalData = StaticDatar.G.m_medal_dic.GetElement(mCurMedalId);
        mReputationUnit.SetRepiutationLevel(mCurMedalId);

        // A level change since the last sync, other than the very first one, locks input and plays
        // a star animation. The second animation is used when ReputationUnit.IsUpgrade reports the
        // level, and the method returns without rebuilding the lists.
        if (mCurMedalId != mLastLevel && mLastLevel >= 0)
        {
            InputLocked = true;
            if (!ReputationUnit.IsUpgrade(mCurMedalId))
            {
                mStarLightAnim.Play();
            }
            else
            {
                mStarLightAnim2.Play();
            }
            mLastLevel = GameCore.GameInfo.UserInfo.MedalLv;
            return;
        }



        // Reset here because the convertor adds to it for every row.
        mFinishedTaskCount = 0;

        mTaskInfoList = MedalHelper.GetCurLvTaskInfoList();

        mCurTaskId = MedalHelper.CurTaskId;

        JDtask curTask = StaticDatar.G.m_task_dic.ContainsKey(mCurTaskId) ? StaticDatar.G.m_task_dic[mCurTaskId] : null;

        // The next task in the chain is child[0] of the current one; int.MaxValue marks that there
        // is none, which disables the upgrade button and shows the max-level label.
        mNextTaskId = curTask != null ? curTask.child[0] : 0;
        if (mNextTaskId == 0)
        {
            mNextTaskId = int.MaxValue;
        }
        mNextTaskIndex = int.MaxValue;

        mTaskInfoList.ConvertToListWithIndex(ref mTaskModelList, MedalTaskModelConvertor, MedalTaskFilter);


        mTaskPoolList.Initialize(mTaskModelList, UIPoolList.E_ScrollOption.ResetToZero);


        // Cleared because bonuses are collected afresh from every medal threshold that the
        // player's level has reached for their occupation.
        mAttrEffects.Clear();
        int occupation = (int)GameCore.GameInfo.UserInfo.Occupation;
        JDmedalAttr attrData = StaticDatar.G.m_medalAttr_dic.ContainsKey(occupation) ? StaticDatar.G.m_medalAttr_dic[occupation] : null;
        if (attrData != null)
        {
            for (int index = 0; index < attrData.Coll.Count; index++)
            {

                if (GameCore.GameInfo.UserInfo.MedalLv >= attrData.Coll[index].medal)
                {
                    mAttrEffects.AddRange(attrData.Coll[index].attr);
                }
            }
        }


        // The collected effects are replaced by what BasicHelper.TotalEffects returns before they
        // are shown.
        mAttrEffects = BasicHelper.TotalEffects(mAttrEffects);

        mAttrEffects.ConvertToList(ref mAttrModelList, AttrModelConvertor);



        // After a task is submitted from this page the pop flag is set, so the attribute list
        // keeps its scroll position; otherwise it scrolls back to the top.
        if (Single<GameCore.UIHandler>.Instance.GetPageInfo("MedalPage").pop)
        {
            mAttrPoolList.Initialize(mAttrModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        }
        else
        {
            mAttrPoolList.Initialize(mAttrModelList, UIPoolList.E_ScrollOption.ResetToZero);
        }

        mNoAttrLabelObj.SetActive(mAttrModelList.Count == 0);

        mTotalProgress.value = mFinishedTaskCount * 1.0f / mTaskInfoList.Count;
        mTotalProgressLabel.text = string.Format("{0}/{1}", mFinishedTaskCount, mTaskInfoList.Count);


        mLastLevel = GameCore.GameInfo.UserInfo.MedalLv;

        // Example: when the current task is the first task of the next level, this level's bucket
        // holds only earlier tasks, all counted as finished, so 2/2 enables the upgrade button if
        // a next task exists.
        bool finished = mFinishedTaskCount >= mTaskInfoList.Count;
        mUpgradeButtonModel.IsActived = finished && mNextTaskId != int.MaxValue;
        mUpgradeButton.Initialize(mUpgradeButtonModel);
        mMaxLvLabelObj.SetActive(mNextTaskId == int.MaxValue);
    }

    /// <summary>
    /// Every row starts finished, with full progress, and is counted; the current task and tasks at
    /// or after the next task are corrected below.
    /// </summary>
    void MedalTaskModelConvertor(JDtask data, MedalTaskItemModel target, int index)
    {
        target.MaxProgress = Single<TaskHelper>.Instance.GetTargetNum(data.id);
        target.CurProgress = Single<TaskHelper>.Instance.GetTargetNum(data.id);

        target.GoBtnModel.IsEnabled = true;
        target.GoBtnModel.IsActived = false;
        target.GoBtnModel.LabelMsg = Localization.Get("MedalGoUI");
        target.GoBtnModel.EventArgs = data.id;
        target.GoBtnModel.EventHandler = mGoBtnDelegate;


        target.IsFinined = true;
        target.IsMasked = false;


        LabelModel labelModel = new LabelModel();
        labelModel.Text = data.name;
        labelModel.IsGradient = true;
        labelModel.BottomColor = Color.white;
        labelModel.TopColor = new Color(0.384f, 1, 0.24f);

        target.TaskNameModel = labelModel;
        target.Sequence = index + 1;
        target.Rewards = data.item.UnfoldItemModelList();

        mFinishedTaskCount++;

        // The current task shows its real completion count capped at the target, switches its
        // button label once complete, is not counted as finished and keeps its go button active.
        if (data.id == mCurTaskId)
        {
            target.CurProgress = Single<TaskHelper>.Instance.GetCompleteNum(mCurTaskId);
            if (target.CurProgress >= target.MaxProgress)
            {
                target.CurProgress = target.MaxProgress;
                target.GoBtnModel.LabelMsg = Localization.Get("MedalTaskFinishBtn");
            }
            mFinishedTaskCount--;
            target.GoBtnModel.IsActived = true;

            target.TaskNameModel.TopColor = new Color(0.204f, 0.7451f, 0.906f);
            target.IsFinined = false;
            target.IsMasked = false;
        }


        // Masking compares ids, so any task whose id is at least the next task's id is shown as
        // not reached: name hidden, rewards cleared, progress 0 and not counted. Example: rows
        // 101, 102 and 103 with current 102 and next 103 give 1 finished out of 3.
        if (data.id >= mNextTaskId)
        {
            mNextTaskIndex = index;
            target.IsMasked = true;
            target.TaskNameModel.Text = Localization.Get("???");

            target.TaskNameModel.TopColor = new Color(0.204f, 0.7451f, 0.906f);
            target.IsFinined = false;
            target.GoBtnModel.IsActived = false;
            target.CurProgress = 0;

            target.Rewards.Clear();
            mFinishedTaskCount--;
        }


    }

    bool MedalTaskFilter(JDtask data, int index)
    {
        return false;
    }

    void MedalModelConvertor(JDmedal data, TabModel target)
    {
        target.ID = data.id;
        target.TabName = data.name;
        target.IsSelected = GameCore.GameInfo.UserInfo.MedalLv == data.id;
    }

    void AttrModelConvertor(AttrEffect data, EffectNodeModel target)
    {
        target.EffecetId = data.id;
        target.Effect = data.AttrName() + ":";
        // The leading plus sign is removed from the displayed value.
        target.Value = data.EffectValue(true).Replace("+", string.Empty);
    }

    #endregion

    #region Method
    void OnGetRewardClick()
    {
        BtnView source = UIPoolListNode.s_current as BtnView;
        NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
        arg.AddParam("$id", GameCore.GameInfo.Cookie);
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_MEDAL_GET_REWARD, arg, OnRewaedResponse);

    }

    void OnLevelUpClick()
    {
        BtnView source = UIPoolListNode.s_current as BtnView;
        NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
        arg.AddParam("$id", GameCore.GameInfo.Cookie);
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_MEDAL_LEVELUP, arg, OnResponse);

    }

    void OnResponse(uint id, object msg)
    {
        // Replaces the player's task table with the server's copy before syncing cached user data
        // and redrawing.
        NetworkFrame.TaskData taskData = msg as NetworkFrame.TaskData;
        GameCore.GameInfo.UserInfo.task = taskData.data;
        GameCore.GameInfo.UserInfo.task = taskData.data;

        GameCore.GameInfo.SyncUserDataAndShow(taskData.cache);
        RefreshView();
        SoundMgr.GetSingle().play_se("ui_middlesuccess");
        Single<GameCore.EventManager>.Instance.SendEvent("TabMenuRefresh");
        FightValueChangeControl.ShowFightValueChange();

    }
    void OnRewaedResponse(uint id, object msg)
    {

        NetworkFrame.TaskData taskData = msg as NetworkFrame.TaskData;
        GameCore.GameInfo.UserInfo.task = taskData.data;
        GameCore.GameInfo.SyncUserDataAndShow(taskData.cache);
        RefreshView();

    }

    void OnBtnClick()
    {
        BtnView source = UIPoolListNode.s_current as BtnView;
        BtnModel model = source.Data;
        // EventArgs holds the task id that MedalTaskModelConvertor stored in the row's button.
        int taskId = (int)model.EventArgs;
        JDtask task = StaticDatar.G.m_task_dic.ContainsKey(taskId) ? StaticDatar.G.m_task_dic[taskId] : null;
        if (task != null)
        {
            long completeNum = Single<TaskHelper>.Instance.GetCompleteNum(taskId);
            // An unfinished task jumps to its target page and passes key only when it is positive.
            // A finished one is submitted with pop set, so the refresh keeps the attribute list's
            // scroll position.
            if (completeNum < Single<TaskHelper>.Instance.GetTargetNum(task.id))
            {
                Single<GameCore.UIHandler>.Instance.ShowPage(task.jump, task.key > 0 ? task.key.ToString() : string.Empty);
            }
            else
            {
                Single<GameCore.UIHandler>.Instance.GetPageInfo("MedalPage").pop = true;
                TaskHelper.TaskSubmit(task.group, RefreshView);
            }
        }
    }



    #endregion

    #region Callback

    void OnEnable()
    {
        // Both star effects start hidden every time the page is shown.
        mStarEffectObj.SetActive(false);
        mStarEffectObj2.SetActive(false);
    }

    void OnDestroy()
    {
        Single<GameCore.EventManager>.Instance.RemoveListener("ReputationSyncUI", SyncUI);
        Single<GameCore.EventManager>.Instance.RemoveListener("InputLock", InputLock);
        Single<GameCore.EventManager>.Instance.RemoveListener("InputUnlock", InputUnlock);
        Single<GameCore.EventManager>.Instance.RemoveListener("Login", OnLogin);

    }

    void OnUpgrade()
    {
        // Later clicks only raise the counter until UpgradeResponse or InputUnlock resets it to 0.
        if (mUpgradeRequests == 0)
        {
            TaskHelper.TaskSubmit(int.Parse(MedalHelper.MedalTaskGroupId), UpgradeResponse);
        }
        mUpgradeRequests++;
    }

    void UpgradeResponse()
    {
        mUpgradeRequests = 0;
        RefreshView();
        FightValueChangeControl.ShowFightValueChange();
    }

    void InputLock()
    {
        InputLocked = true;
    }

    void InputUnlock()
    {
        mUpgradeRequests = 0;
        InputLocked = false;
    }

    #endregion


    #region Logic
    /// <summary>
    /// Reports whether the player's current medal task is complete, as judged by
    /// TaskHelper.CheckComplete.
    /// </summary>
    public static bool ShowNotification()
    {
        var info = GameCore.GameInfo.UserInfo.task.GetElement(MedalHelper.MedalTaskGroupId);
        return Single<TaskHelper>.Instance.CheckComplete(info.id);

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            int lv = GameCore.GameInfo.UserInfo.MedalLv + 1;
            GameCore.GameInfo.UserInfo.SetElement("medal", lv);
            RefreshView();
        }
    }

    void OnLogin()
    {
        // Forgets the last level, so the first sync after a login records it without playing the
        // level-change animation.
        mLastLevel = -1;
    }

    #endregion


}
