/*
 * Runs the tutorial as a singleton over StaticDatar's guide step table. Steps are grouped by runs
 * of equal group values and renumbered, and curStep moves through them by id. Init sets the start,
 * force-end and end markers and rewinds curStep to the first step of its group. JumpPoint* and
 * CheckPoint map the player's level or stage to a step; DoStep and DoingStep then run that step's
 * operation, and NextStep increments curStep and starts the next one. Progress goes to the server
 * as "syncStep-curStep" through SyncImmediately or JumpSync, while CheckNewOpen and
 * CheckSystemOpen queue system-open notices in openid and openAnimid.
 */
using System;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;

public class GuideCenter : Single<GuideCenter>
{
    // 连续点击10次 开启新手专门通道功能
    public const int MAX_CLICK_COUNT = 10;
    // 跳过新手
    public const int JUMP_CLICK_COUNT = 20;
    // 唤醒阶段Step
    public const int AWAKE_STEP = 1;
    /// <summary>
    /// Id of the step being guided; IsInGuide needs it to be at least 1, so 0 means no guide is
    /// running.
    /// </summary>
    public int curStep = 0;
    //引导全部结束Step
    public int END_STEP = 0;
    //强制引导结束Step
    public int FORCE_END_STEP = 0;
    /// <summary>
    /// Id of the step last started by DoStep or tested by CheckPoint; a nonzero value tells
    /// CheckPoint and NextStep that guide controls may be showing and must be stopped once the
    /// guide range is left.
    /// </summary>
    int step_doing = 0;
	public bool init = false;
    public bool IsNeedShowJianTou
    {
        get
        {
            return IsInAwakeGuide;
        }
    }
    // 引导开始阶段，开场动画完毕
    public int INIT_STEP = 0;
    //逐步设为引导起始Step,单个引导 或 1.断开重连 2.跳过引导至引导终点
    public bool isInitStep
    {
        get
        {
            return Config.openGuide && curStep == INIT_STEP;
        }
    }
    /// <summary>
    /// 引导在服务器的同步步骤
    /// </summary>
    bool forceSync = false;
    /// <summary>
    /// Target step last reported to the server; GetSyncStep recomputes it as the first id of the
    /// next group, or END_STEP.
    /// </summary>
    public int syncStep = 0;
    /// <summary>
    /// 剧情跳过按钮可见
    /// </summary>
    public bool showSkipBtn = false;
    Dictionary<int, List<JDguidePlot>> mplots = null;
    /// <summary>
    /// Built once on first read by putting each plot row under its group value, keeping table order
    /// inside each group.
    /// </summary>
    Dictionary<int, List<JDguidePlot>> plots
    {
        get
        {
            if (mplots == null)
            {
                mplots = new Dictionary<int, List<JDguidePlot>>();
                foreach (JDguidePlot info in StaticDatar.GetSingle().m_guidePlot_list)
                {
                    if (!mplots.ContainsKey(info.group))
                    {
                        mplots[info.group] = new List<JDguidePlot>();
                    }
                    mplots[info.group].Add(info);
                }
            }
            return mplots;
        }
    }
   
    
   
    //新手引导
    Dictionary<int, List<JDguideStep>> msteps = null;
    /// <summary>
    /// Post-force-guide groups keyed by their trigger string ("lv_", "pid_" or "fid_" plus a
    /// number), used by the JumpPoint* methods.
    /// </summary>
    Dictionary<string, List<JDguideStep>> mapSteps = null;

    /// <summary>
    /// Built once from msteps, which the steps property must have filled first. Groups whose first
    /// id is below FORCE_END_STEP are skipped, and the first group found for a key keeps it. If
    /// FORCE_END_STEP is still 0 at first read, no group is skipped.
    /// </summary>
    Dictionary<string, List<JDguideStep>> MapSteps
    {
        get
        {
            if (mapSteps == null)
            {
                mapSteps = new Dictionary<string, List<JDguideStep>>();
                foreach (List<JDguideStep> stepInfo in msteps.Values)
                {
                    if (stepInfo[0].id < Single<GuideCenter>.Instance.FORCE_END_STEP)
                    {
                        continue;
                    }
                    string key = GetKey(stepInfo[0]);
                    if (!mapSteps.ContainsKey(key))
                    {
                        mapSteps[key] = stepInfo;
                    }
                }
            }
            return mapSteps;
        }
    }

    /// <summary>
    /// Built once. Each time the raw group value differs from the previous row, a new id counting
    /// from 1 is given out, so raw groups 5,5,9,5 become 1,1,2,3. The new id is written back to
    /// both the list row and the m_guideStep_dic row, so later lookups by step id see it.
    /// </summary>
    Dictionary<int, List<JDguideStep>> steps
    {
        get
        {
            if (msteps == null)
            {
                msteps = new Dictionary<int, List<JDguideStep>>();
                int lastOriGdID = -1;
                int newGdID = 0;
                foreach (JDguideStep step in StaticDatar.GetSingle().m_guideStep_list)
                {
                    //reset guide group id
                    if (lastOriGdID != step.group)
                    {
                        lastOriGdID = step.group;
                        newGdID++;
                    }
                    step.group = newGdID;
                    StaticDatar.GetSingle().m_guideStep_dic.GetElement(step.id).group = newGdID;
                    if (!msteps.ContainsKey(step.group))
                    {
                        msteps[step.group] = new List<JDguideStep>();
                    }
                    msteps[step.group].Add(step);
                }
            }
            return msteps;
        }
    }

    /// <summary>
    /// Level wins over passed stage, which wins over first stage: openlv 0, pass_gkid 0 and
    /// first_gkid 105 give "fid_105".
    /// </summary>
    string GetKey(JDguideStep stepInfo)
    {
        if (stepInfo.openlv > 0)
        {
            return "lv_" + stepInfo.openlv;
        }
        else if (stepInfo.pass_gkid > 0)
        {
            return "pid_" + stepInfo.pass_gkid;
        }
        else if (stepInfo.first_gkid > 0)
        {
            return "fid_" + stepInfo.first_gkid;
        }
        return string.Empty;
    }
    /// <summary>
    /// Levels just gained; CheckNewOpen takes Level minus this as the level before the gain, and
    /// CheckLevelUp shows the level-up page when it is positive.
    /// </summary>
    public int cacheLevelUp = 0;
    /// <summary>
    /// Queue of system ids waiting for their open page, taken from the front by CheckSystemOpen.
    /// </summary>
    public List<int> openid = new List<int>();
    /// <summary>
    /// Ids whose first-open state is pending until EndFirstOpen removes them.
    /// </summary>
    public List<int> openAnimid = new List<int>();
    public void ResetStep()
    {
        syncStep = curStep = 0;
    }

    public void SetStep(int step)
    {
        syncStep = curStep = step;
    }
    //引导
    public void Init(string guide)
    {
        if (INIT_STEP == 0)
        {
            for (int i = 0; i < StaticDatar.GetSingle().m_guideStep_list.Count; i++)
            {
                JDguideStep info = StaticDatar.GetSingle().m_guideStep_list[i];
                if (info.openlv == 1)
                {
                    INIT_STEP = info.id;
                    break;
                }
            }
        }
        if (!string.IsNullOrEmpty(guide))
        {
            Init(int.Parse(guide.Split('-')[0]));
        }
        else
        {
            Init(INIT_STEP);
        }
    }

    public void Init(int gudie_step)
    {        
        // The markers are worked out once, or again while either is still 0.
        if (FORCE_END_STEP == 0 || END_STEP == 0)
        {
            showSkipBtn = false;
			for (int i = 0; i < StaticDatar.GetSingle().m_guideStep_list.Count; i++)
			{
				JDguideStep info = StaticDatar.GetSingle().m_guideStep_list[i];
			    if (info.arg2 == "forceend")
			    {
			        FORCE_END_STEP = info.id;
			        break;
			    }
			}
			END_STEP = StaticDatar.GetSingle().m_guideStep_list[StaticDatar.GetSingle().m_guideStep_list.Count-1].id + 1;
        }
        // A positive test_guide_step on GameLogical overrides the given step.
        if (MonoSingle<GameLogical>.Instance.test_guide_step > 0)
        {
            SetStep(MonoSingle<GameLogical>.Instance.test_guide_step);
        }
        else
        {
            SetStep(gudie_step);
        }

        // A reconnect can land mid-group, so curStep is moved back to the group start; with a
        // group of steps 40 to 44 and curStep 42, it becomes 40.
        if (IsInGuide && steps.Count > 0)
        {
            //断线重连调整引导起点
            int group = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep).group;
            SetStep(steps.GetElement(group)[0].id);
        }
    }
    public void CheckLevelUp()
    {
        // CheckNewOpen runs first so the opened systems are queued before the level-up page shows.
        CheckNewOpen();
        if (cacheLevelUp > 0)
        {
            UIHandler.Instance.ShowPage("LevelUpPage");
            SDKManager.OnGameEvent(GameEvent.LEVEL_UP);
        }
    }
    public void CheckNewOpen()
    {
        // Only the first matching entry triggers a guide jump; every matching entry is still
        // queued.
        bool firstJump = false;//玩家经过了根据 lv 或者 关卡 冲突的运营活动 只跳转一次
        foreach (var so in StaticDatar.GetSingle().m_SystemOpen_list)
        {
            //经过了 符合条件 （消失的不提示开启 两种类型冲突的只要有一种满足就弹出开启动画）
            if (so.lv <= GameInfo.UserInfo.Level && so.gkid <= RiskState.Instance.TopPassStageID && so.popup > 0)
            {
               
                // True when the latest level-up crossed the entry's level: with Level 10 and
                // cacheLevelUp 2, entries with lv 9 or 10 qualify.
                bool bylv = (so.lv > GameInfo.UserInfo.Level - cacheLevelUp);
                // True when the player's top passed stage is the entry's stage and RiskState marks
                // the challenge as a first one.
                bool bypid = RiskState.Instance.isFirstChallenge && RiskState.Instance.TopPassStageID == so.gkid;
               
                if (bylv || bypid)
                {
                    if (!firstJump)
                    {
                        if (bylv)
                        {
                            JumpPointByLv();
                        }
                        else if(bypid)
                        {
                            JumpPointByPid();
                        }
                        firstJump = true;
                    }

                    if (!openid.Contains(so.id))
                    {
                        openid.Add(so.id);
                    }
                    if (!openAnimid.Contains(so.id))
                    {
                        openAnimid.Add(so.id);
                    }
                }
            }
        }
    }
    public bool SystemOpen { get { return openid.Count > 0; } }
    /// <summary>
    /// Sorts by order ascending; ties compare the ids as strings, so id 10 comes before id 9.
    /// </summary>
    int compare(JDSystemOpen _l, JDSystemOpen _r)
    {
        if (_l.order > _r.order) 
            return 1;
        else if (_l.order < _r.order)
            return -1;
        else
            return string.Compare(_l.id.ToString(), _r.id.ToString());
    }
    List<JDSystemOpen> orderList = null;
    /// <summary>
    /// Returns the id of the first ordered entry that the player's level or top passed stage has
    /// not reached yet, or 0 once all are reached. Entries with order 0 or less are never returned.
    /// </summary>
    public int GetNextSysOpen()
    {
        if (orderList == null)
        {
            orderList = new List<JDSystemOpen>();
            foreach (var so in StaticDatar.GetSingle().m_SystemOpen_list)
            {
                if (so.order > 0)
                {
                    orderList.Add(so);
                }
            }
            orderList.Sort(compare);
        }
        for (int i = 0; i < orderList.Count; i++)
        {
            if (orderList[i].gkid <= RiskState.Instance.TopPassStageID
                && orderList[i].lv <= GameInfo.UserInfo.Level)
            {
                continue;
            }
            return orderList[i].id;
        }
        return 0;
    }
    /// <summary>
    /// Shows one queued system page per call and removes it from the queue; callers must call again
    /// for the rest.
    /// </summary>
    public void CheckSystemOpen()
    {
        if (openid.Count > 0)
        {
            int id = openid[0];
            // One id opens CGPage instead of OpenSystemPage; the id is passed to OpenSystemPage
            // after '&'.
            if (id == 63)
            {
                UIHandler.Instance.ShowPage("CGPage");
            }
            else
            {
                UIHandler.Instance.ShowPage("OpenSystemPage&" + id);
            }
            openid.RemoveAt(0);
        }
    }
    public bool IsFirstOpen(int id)
    {
        return openAnimid.Contains(id);
    }
    public bool EndFirstOpen(int id)
    {
        return openAnimid.Remove(id);
    }
    /// <summary>
    /// Server sync is needed only inside the guide range, outside the awake phase, and for a
    /// current step whose sync field is positive.
    /// </summary>
    public bool NeedSyncStep
    {
        get
        {
            //不在引导阶段 不同步
            //在唤醒阶段 不同步
            //不需要同步的步骤 纯粹的客户端剧情 不同步,必然是同组最后一step
            return IsInGuide && !IsInAwakeGuide && StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep).sync > 0;
        }
    }
    /// <summary>
    /// Stops the guide controls, clears both step counters and drops queued system-open pages;
    /// openAnimid is kept.
    /// </summary>
    public void ResetGuide()
    {
        StopGuide();
        step_doing = curStep = 0;
        openid.Clear();
    }
    //执行或者等待操作
    public void DoStep()
    {
        step_doing = curStep;
        JDguideStep subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(step_doing);
        if (GameInfo.UserInfo.Level < subStep.openlv || RiskState.Instance.TopPassStageID < subStep.pass_gkid)
        {
            StopGuide();
            return;
        }
        // delay is in milliseconds and is ignored for operations starting with "_". An even delay
        // also turns on the guide blocker until the wait ends. The timer name lets ResetCurStep
        // cancel the wait.
        if (subStep.delay > 0 && !subStep.operation.StartsWith("_"))
        {
            if (subStep.delay % 2 == 0)
            {
                Blocker.Instance.BlockGuide(true);
            }
            GuideControl.Instance.Hide();
            TimerMgr.Instance.GlobalWait("NextGuideStepWait", subStep.delay / 1000f, () =>
            {
                Blocker.Instance.BlockGuide(false);
                DoingStep(subStep);
            });
        }
        else
        {
            GuideControl.Instance.Release();
            DoingStep(subStep);
        }
    }
    /// <summary>
    /// Interactive operations hand the step to GuideControl and wait for input. jump, script and
    /// story move on by themselves, and check waits for CheckPoint. Unknown operations move on at
    /// once.
    /// </summary>
    void DoingStep(JDguideStep subStep)
    {
        // Reported to the SDK when the step begins.
        SDKManager.OnGuideComplete(subStep);
        switch (subStep.operation)
        {
            case "jump":
                UIHandler.Instance.ShowPage(subStep.arg0);
                NextStep();
                break;
            case "click":
            case "chat":
            case "focus":
            case "press":
                GuideControl.Instance.SetInfo(step_doing);
                break;
            case "drag":
                //伪拖拽点击，实现拖动效果
                GuideControl.Instance.SetInfo(step_doing);
                break;
            case "check":
                CheckOperation();
                break;//检测操作，等待
            case "script":
                ExeScriptOperation();
                break;
            case "story":
                GuideControl.Instance.Hide();
                // arg0 is the plot id, arg1 "auto" plays it on its own, arg2 "unskip" hides
                // skipping, and the plot's end callback moves on to the next step.
                UIHandler.Instance.ShowControl("PlotControl", (UnityEngine.GameObject go) =>
                {
                    go.GetComponent<PlotControl>().SetInfo(int.Parse(subStep.arg0), () =>
                    {
                        NextStep();
                    },
                    subStep.arg1 == "auto",
                    subStep.arg2 == "unskip");
                });
                break;
            default:
                NextStep();
                break;
        }
    }
    /// <summary>
    /// Binds the GuideHelper method named by arg0 through reflection; CreateDelegate throws if
    /// there is no method with a single string parameter. The argument is arg1, or "arg1&amp;arg2"
    /// when arg2 is set, and the guide then moves on.
    /// </summary>
    void ExeScriptOperation()
    {
        JDguideStep subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep);
        CustomDelegate script = (CustomDelegate)Delegate.CreateDelegate(typeof(CustomDelegate), GuideHelper.Instance, subStep.arg0);
        if (string.IsNullOrEmpty(subStep.arg2))
        {
            script(subStep.arg1);
        }
        else
        {
            script(subStep.arg1 + "&" + subStep.arg2);
        }        
        NextStep();
    }
    delegate void CustomDelegate(string arg);
    /// <summary>
    /// Each condition passes when its field is empty or 0. arg0 is matched by substring against the
    /// current page name, so it can hold several page names. arg2 must equal the event key. On
    /// success the guide moves on; on failure the controls are stopped but curStep stays, so a
    /// later CheckPoint tries again.
    /// </summary>
    bool CheckOperation(string key = "")
    {
        JDguideStep subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep);
        if (GameInfo.UserInfo.Level >= subStep.openlv)
        {
            if (subStep.pass_gkid == 0 || RiskState.Instance.isFirstPass(subStep.pass_gkid))
            {
                if (subStep.first_gkid == 0 ||
                    (RiskState.Instance.CurrentStageID == subStep.first_gkid && FightState.Instance.currentFightType == FightType.IDLE))
                {
                    if (string.IsNullOrEmpty(subStep.arg0) || subStep.arg0.Contains(UIHandler.Instance.CurrentPageName))
                    {
                        if (string.IsNullOrEmpty(subStep.arg1) || SceneMgr.Instance.Loaded(subStep.arg1))
                        {
                            if (string.IsNullOrEmpty(subStep.arg2) || key.Equals(subStep.arg2))
                            {
                                UnityEngine.Debug.Log("checkpoint suc key->" + key);
                                NextStep();
                                return true;
                            }
                        }
                    }
                }
            }
        }
        StopGuide();
        return false;
    }
    public void StopGuide()
    {
        Blocker.Instance.BlockGuide(false);
        UIHandler.Instance.HideControl("GuideControl");
        UIHandler.Instance.HideControl("PlotControl");
    }
    public List<JDguidePlot> GetPlotsByGroupID(int group_id)
    {
        return plots.GetElement(group_id);
    }
    public bool HasPlots(int group_id)
    {
        return plots.ContainsKey(group_id);
    }
    public List<JDguideStep> GetGuides(int group_id)
    {
        return steps.GetElement(group_id);
    }
    //获取下一组Step
    public int GetSyncStep()
    {
        if (!IsInGuide)
        {
            syncStep = END_STEP;
            return syncStep;
        }

        JDguideStep step = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep);
        if (steps.ContainsKey(step.group + 1))
        {
            syncStep = steps.GetElement(step.group + 1)[0].id;
        }
        else
        {
            syncStep = END_STEP;
        }
        return syncStep;
    }
    public bool IsInAwakeGuide
    {
        get
        {
            // Based on whether the server list has any roles, not on curStep.
            return Config.openGuide &&
                (Single<SelectServerState>.Instance.RoleList == null || Single<SelectServerState>.Instance.RoleList.Count == 0);
        }
    }
    public bool IsInForceGuide
    {
        get
        {
            // Steps from AWAKE_STEP up to FORCE_END_STEP, not including FORCE_END_STEP.
            return Config.openGuide && curStep >= AWAKE_STEP && curStep < FORCE_END_STEP;
        }
    }
    public bool CloseSkillFight
    {
        get
        {
            // Also true whenever GameInfo sets its own flag, whatever the guide state.
            return (Config.openGuide && IsInForceGuide && RiskState.Instance.TopPassStageID < 102) || GameInfo.Instance.CloseSkillFight;
        }
    }
    public bool IsInGuide
    {
        get
        {
            return Config.openGuide && curStep >= 1 && curStep < END_STEP;
        }
    }
    ///引导功能入口
    /// <summary>
    /// 检测是否在引导阶段,如果需要引导则执行，停止后续逻辑
    /// </summary>
    public bool JumpPoint(string arg = "")
    {
        if (!JumpPointByPid(arg))
        {
            return JumpPointByLv(arg);
        }
        return true;
    }
    public bool JumpPointByLv(string arg = "")
    {
        if (!IsInGuide || !Config.openGuide)
        {
            return false;
        }
        //按照玩家等级和图鉴怪物等级检测  怪物等级映射到Step上了
        string key = "lv_" + GameInfo.UserInfo.Level;
        if (MapSteps.ContainsKey(key))
        {
            // Moves curStep straight to the first step of the matching group, then lets CheckPoint
            // test it if it is a check step.
            curStep = MapSteps.GetElement(key)[0].id;
            CheckPoint(arg);
            return true;
        }
        return false;
    }
    public bool JumpPointByPid(string arg = "")
    {
        if (!IsInGuide || !Config.openGuide)
        {
            return false;
        }
        //按照玩家通过的关卡
        string key = "pid_" + RiskState.Instance.TopPassStageID;
        if (MapSteps.ContainsKey(key))
        {
            curStep = MapSteps.GetElement(key)[0].id;
            CheckPoint(arg);
            return true;
        }
        return false;
    }
    public bool JumpPointByFid(string arg = "")
    {
        if (!IsInGuide || !Config.openGuide)
        {
            return false;
        }
        //按照玩家当前关卡
        string key = "fid_" + RiskState.Instance.CurrentStageID;
        if (MapSteps.ContainsKey(key))
        {
            curStep = MapSteps.GetElement(key)[0].id;
            CheckPoint(arg);
            return true;
        }
        return false;
    }
    /// <summary>
    /// key names the game event. A check step is tested against it. A step whose EndPoint equals
    /// the key moves on, and the call repeats with the same key, so a run of steps that share the
    /// key finishes in one event.
    /// </summary>
    public void CheckPoint(string key = "")
    {
        UnityEngine.Debug.Log("CheckPoint " + key);
        if (!Config.openGuide)
        {
            return;
        }
        if (IsInGuide)
        {
            JDguideStep subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep);
            if (subStep.operation.Equals("check"))
            {
                step_doing = curStep;
                if (!CheckOperation(key))
                {
                    // In the force guide, if the group's first check step waits for a page other
                    // than MainPage while the player is on MainPage, the "EndAni" event opens that
                    // page.
                    if (IsInForceGuide && subStep.arg0 != "MainPage" && curStep == steps.GetElement(subStep.group)[0].id
                    && UIHandler.Instance.CurrentPageName == "MainPage" && !string.IsNullOrEmpty(subStep.arg0)
                    && key == "EndAni")
                    {
                        UIHandler.Instance.ShowPage(subStep.arg0);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(subStep.EndPoint) && subStep.EndPoint.Equals(key))
            {
                NextStep();
                CheckPoint(key);
            }
        }
        else if (step_doing > 0)
        {
            StopGuide();
        }
    }
    public void NextStep()
    {
        // Before moving on, a sync step outside the force guide reports the next group's start to
        // the server.
        if (IsInGuide && !IsInForceGuide)
        {
            JDguideStep subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep);
            if (subStep.sync > 0)
            {
                //剧情同步 记录到服务器
                SyncImmediately(GetSyncStep());
            }
        }
        curStep++;
        if (IsInGuide)
        {
            // DoStep is skipped when step_doing already equals the new step.
            if (step_doing != curStep)
            {
                DoStep();
            }
        }
        else if (step_doing > 0)
        {
            //结束引导
            StopGuide();
        }
        UnityEngine.Debug.Log(">>>>>>>>>>>>>>NextStep" + curStep);
    }
    /// <summary>
    /// 重置引导的状态 断开连接时用此函数
    /// </summary>
    public void ResetCurStep()
    {
        //断开重新连时，这里设置为当前引导组的起始引导id
        if (IsInGuide)
        {
            //当前步骤--》当前组--》起始引导
            JDguideStep subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(curStep);
            curStep = steps.GetElement(subStep.group)[0].id;
            //取消倒数引导
            TimerMgr.Instance.Remove("NextGuideStepWait");
        }
    }
    /// <summary>
    /// In the force guide, skips to FORCE_END_STEP; otherwise it skips to the start of the next
    /// group.
    /// </summary>
    public void JumpGuide()
    {
        SDKManager.OnGameEvent(GameEvent.JUMP_GUIDE);
        StopGuide();
        if (IsInForceGuide)
        {
            //强制引导阶段
            //通关强制引导
            JumpSync(FORCE_END_STEP);
        }
        else if (IsInGuide)
        {
            //推荐引导阶段
            //通关前置引导
            JumpSync(GetSyncStep());
        }
    }
    public void JumpAllGuide()
    {
        StopGuide();
        if (IsInGuide)
        {
            JumpSync(END_STEP);
        }
    }
    /// <summary>
    /// curStep changes only in the response handler, so the request still sends the old curStep as
    /// the second part. On reply, a running fight is released, guide controls are hidden, MainPage
    /// is shown and resources are freed. Reaching FORCE_END_STEP also hides the skip button and
    /// resets the fight page.
    /// </summary>
    public void JumpSync(int syncStep)
    {
        NetworkArgument netArg = new NetworkArgument();
        netArg.AddParam("$id", GameInfo.Cookie);
        netArg.AddParam("guide", GetGuideInfo(syncStep));
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GUIDE, netArg, (msgId, msg) =>
        {
            if (God.GetSingle() != null && FightCenter.GetSingle() != null && Single<FightState>.Instance.InFight)
            {
                FightCenter.GetSingle().FightRelease(true);
            }
            UIHandler.Instance.HideControl("GuideControl");
            UIHandler.Instance.HideControl("PlotControl");
            curStep = syncStep;
            UIHandler.Instance.ShowPage("MainPage");
            ResMgr.GetSingle().ReleaseResources();
            UIHandler.Instance.ReleaseResource();
            UIHandler.Instance.ClearMemoryImmediately();
            if (curStep == FORCE_END_STEP)
            {
                showSkipBtn = false;
                Single<GuideHelper>.Instance.ResetFightPage();
            }
        });
    }
    /// <summary>
    /// With syncStep 40 and curStep 37 this gives "40-37", whose first part Init(string) reads
    /// back.
    /// </summary>
    public string GetGuideInfo(int syncStep)
    {
        return syncStep + "-" + curStep;
    }
    //引导系统执行：同步步骤
    public void SyncImmediately(int syncStep)
    {
        // Sends the sync and ignores the reply; curStep is left as it is.
        NetworkArgument netArg = new NetworkArgument();
        netArg.AddParam("$id", GameInfo.Cookie);
        netArg.AddParam("guide", GetGuideInfo(syncStep));
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GUIDE, netArg, (msgId, msg) =>
        {
        });
    }
}
