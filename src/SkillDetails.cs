/*
 * Shows one skill slot's current and next level, the level-up cost and the rune list, and handles
 * level-up clicks, presses and rune selection. SetInfo maps the slot to a skill id for the
 * player's occupation, and Refresh redraws everything, including the RuneDetails child for a
 * selected rune. OnLevelUp raises the level locally at once. Both request processes are built from
 * OnLevelUp and RequestLevelUp. The server reply resyncs user data, and an error refetches the
 * whole skill page. Redraws are triggered by "SkillUpdate" and "UserInfoChanged", which OnLevelUp
 * sends itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameCore;

public class SkillDetails : MonoBehaviour
{
    [UIComponent("CurSkillDescLabel")]
    UILabel mCurSkillDescLabel;
    [UIComponent("CurSkillNameLabel")]
    UILabel mCurSkillNameLabel;
    [UIComponent("CurLvNumLabel")]
    UILabel mCurLvNumLabel;

    [UIComponent("NextSkillDescLabel")]
    UILabel mNextSkillDescLabel;
    [UIComponent("NextSkillNameLabel")]
    UILabel mNextSkillNameLabel;
    [UIComponent("NextLvNumLabel")]
    UILabel mNextLvNumLabel;
    [UIComponent("NextSkillDescription")]
    GameObject mNextDescObject;

    [UIComponent("LevelUpButton")]
    BtnView mLevelUpButton;

    [UIComponent("LevelLimitLabel")]
    GameObject mLevelLimitObject;
    /// <summary>
    /// Not bound by an attribute; Awake takes it from mLevelLimitObject.
    /// </summary>
    UILabel mLevelLimitLabel;

    [UIComponent("RuneList")]
    UINodeList mRuneList;

    [UIComponent("LevelUpAnum")]
    UIAnimController mSkillLvUpAnim;

    [UIComponent("CurSkillDescription/UI_skillpage_skillup1", UIComponentAttribute.E_KeyType.Hierarchy)]
    GameObject mLevelUpEffectObj1;
    [UIComponent("NextSkillDescription/UI_skillpage_skillup2", UIComponentAttribute.E_KeyType.Hierarchy)]
    GameObject mLevelUpEffectObj2;

    /// <summary>
    /// Shown only while RuneId is positive.
    /// </summary>
    public RuneDetails RuneDetails;

    [UIComponent("LvTitle")]
    Transform mLvTitleTrans;
    [UIComponent("LvTitle/LvLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    UILabel mLvLabel;

    [UIComponent("SkillNameLabel")]
    UILabel mSkillNameLabel;
    [UIComponent("glow_big")]
    GameObject mGlowBig;
    [UIComponent("ScrollView")]
    UIScrollView mScrollView;


    [UIComponent("Notification")]
    GameObject mNotificationObj;

    int mSkillId;
    int mSkillPos;
    /// <summary>
    /// Rune selected in the list, 0 for none; OnRuneSelect toggles it and any rune activation
    /// clears it.
    /// </summary>
    int RuneId;
    /// <summary>
    /// Rune equipped on mSkillId, read at the start of every Refresh.
    /// </summary>
    int mCurRuneId;

    BtnModel mLevelUpBtnModel = new BtnModel();

    bool IsSkillList = true;

    List<RuneNodeModel> mRuneModelList = new List<RuneNodeModel>();
    
    [UIComponent("CostPoint")]
    GameObject mCostPointObj;
    [UIComponent("CostPointLabel")]
    UILabel mCostPointLabel;
    [UIComponent("RemainPointLabel")]
    UILabel mRemainPointLabel;

    /// <summary>
    /// The three level-up flags below are computed in Refresh, and OnLevelUp acts on the values
    /// from the latest Refresh.
    /// </summary>
    bool mIsSurfficient;
    bool mIsMaxLevel;
    bool mIsLevelOK;

    PressRequestProcess mPressRequestProcess;

    /// <summary>
    /// Set after a level-up once the next level can't be afforded or reached; the next click then
    /// flushes both processes and sends "NextLevelUpSkill".
    /// </summary>
    bool mGoNext;
    CacheRequestProcess mRequestProcess;
    // Use this for initialization

    new void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        mLevelLimitLabel = mLevelLimitObject.GetComponent<UILabel>();

        mLevelUpBtnModel.LabelMsg = Localization.Get("SkillLevelUp");
        mLevelUpBtnModel.EventHandler = new EventDelegate(OnLevelUpClicked);

        // The handler is set on the list template's UIPoolListNode, and OnRuneSelect finds the
        // clicked node through UIPoolListNode.s_current.
        EventDelegate.Set(mRuneList.TemplateObject.GetComponent<UIPoolListNode>().m_onClick, OnRuneSelect);

        mPressRequestProcess = new PressRequestProcess(OnLevelUp, RequestLevelUp);

        mRequestProcess = new CacheRequestProcess(OnLevelUp, RequestLevelUp);
        // Only the click process is registered here; the press process is registered when a press
        // begins.
        Single<ProcessManager>.Instance.Add(mRequestProcess);
        
        Single<EventManager>.Instance.AddListener("SkillUpdate", UpdatePage);
        Single<EventManager>.Instance.AddListener("UserInfoChanged", UpdatePage);
        Single<EventManager>.Instance.AddListener<int>("ActiveRune", ActiveRune);
    }

    public void ClearSelectedId()
    {
        mSkillId = 0;
    }

    /// <summary>
    /// selectedSkillId is not read; the id comes from the occupation and pos.
    /// </summary>
    public void SetInfo(int selectedSkillId, int pos)
    {
        mSkillPos = pos;
        mSkillId = SkillHelper.GetSkillId((int)GameInfo.UserInfo.Occupation, mSkillPos);

        Refresh();
    }

    public void CommitClickRequests()
    {
        if (!mRequestProcess.IsFinished())
        {
            // An unfinished process gets mTimeout 1 and is ended. This runs before the rune panel
            // opens and when moving to the next skill.
            mRequestProcess.mTimeout = 1f;
            mRequestProcess.End();
        }
    }

    public void CommitPressRequests()
    {
        if(!mPressRequestProcess.IsFinished())
        {
            mPressRequestProcess.mTimeout = 1f;
            mPressRequestProcess.End();
        }
    }

    void UpdatePage()
    {
        SetInfo(mSkillId, mSkillPos);
    }

    public void ClearSeletedRune()
    {
        RuneId = 0;
    } 

    public void Refresh()
    {
        // Does nothing unless the current page is "SkillPage", so events received on other pages
        // don't redraw this one.
        if(!Single<UIHandler>.Instance.CurrentPageName.Equals("SkillPage"))
            return;
        
        mCurRuneId = GameInfo.UserInfo.GetEquipedRuneId(mSkillId);
        // A missing or zero equipped rune gives slot 0.
        int runePos = (StaticDatar.G.m_NSkillFw_dic.ContainsKey(mCurRuneId)) ? 
            StaticDatar.G.m_NSkillFw_dic[mCurRuneId].pos : 0;
        

        
        var skillTable = SkillHelper.Table.GetElement(mSkillId);
        // Picks the non-null Coll entry whose r_p is the rune slot, e.g. slot 2 takes the entry
        // with r_p 2. If none matches, the first entry is used, so Coll must not be empty.
        JDNSkillSub skillInfo = skillTable.Coll.FirstOrDefault(skill => { return skill != null ? skill.r_p == runePos : false; }) ?? skillTable.Coll.First();
        
        int curLv = GameInfo.UserInfo.GetSkillLevel(mSkillId);
        mCurLvNumLabel.text = curLv.ToString();
        mLvLabel.text = curLv.ToString();

        mCurSkillDescLabel.text = Utility.DescriptionLabelColorStr + BasicHelper.ProcessFormula(skillInfo.d, curLv);
        mCurSkillNameLabel.text = skillInfo.n;
        mSkillNameLabel.text = skillInfo.n;

        Bounds mLvTitleTransBounds = NGUIMath.CalculateRelativeWidgetBounds(mLvTitleTrans);

        // Shifts the title by its bounds' centre so it centres on x = 0, e.g. a centre x of 15
        // moves it to -15.
        mLvTitleTrans.localPosition = new Vector3(-mLvTitleTransBounds.center.x, 0f, 0f);

        mScrollView.ResetPosition();
        
        // 下一等级的信息
        mNextSkillDescLabel.text = Utility.DescriptionLabelColorStr + BasicHelper.ProcessFormula(skillInfo.d, curLv + 1);
        mNextSkillNameLabel.text = skillInfo.n;
        int nextLv = curLv + 1;
        mNextLvNumLabel.text = nextLv.ToString();
        mIsMaxLevel = curLv >= SkillHelper.MaxLevel(mSkillPos);
        int levelLimit = SkillHelper.LevelLimit(mSkillPos, nextLv);
        // E.g. a levelLimit of 20 with player level 18 clears mIsLevelOK, so the limit text
        // replaces the cost below.
        mIsLevelOK = GameInfo.UserInfo.Level >= levelLimit;
        mIsSurfficient = SkillHelper.SkillLevelUpSurfficient(GameInfo.UserInfo, mSkillPos, nextLv);
        mLevelLimitLabel.text = (!mIsMaxLevel) ? string.Format(Localization.Get("SkillLevelLimit"), levelLimit) : Localization.Get("SkillMaxLvLimit");

        bool isLocked = SkillHelper.IsLocked(GameInfo.UserInfo.Occupation, mSkillPos);


        // The button is enabled only when every condition holds; IsActived depends only on the
        // slot being unlocked.
        mLevelUpBtnModel.IsEnabled = !mIsMaxLevel && mIsLevelOK && mIsSurfficient;

        mLevelUpBtnModel.IsActived = !isLocked;

        bool activeLimit = !mIsLevelOK || mIsMaxLevel;


        mLevelLimitObject.SetActive(activeLimit);
        mCostPointObj.SetActive(!activeLimit);

        mCostPointLabel.text = SkillHelper.LevelUpCost(mSkillPos, nextLv).ToString();
        // Yellow when the points suffice, otherwise red.
        mCostPointLabel.color = (mIsSurfficient) ? Color.yellow : Color.red;
        mRemainPointLabel.text = string.Format("{0}/{1}"
                                    , SkillHelper.RemainSkillPoints(GameInfo.UserInfo)
                                    , SkillHelper.SkillPoints(GameInfo.UserInfo));

        List<JDNSkillFw> runeConfigs = (SkillHelper.RuneSkillMap.ContainsKey(mSkillId)) ? 
            SkillHelper.RuneSkillMap[mSkillId] : new List<JDNSkillFw>();

        // ConvertToList fills mRuneModelList through RuneModelConvertor, which reads RuneId and
        // mCurRuneId as set above.
        runeConfigs.ConvertToList(ref mRuneModelList, RuneModelConvertor);
        mRuneList.Initialize(mRuneModelList);


        RuneDetails.gameObject.SetActive((RuneId > 0));

        if (RuneId > 0)
        {
            // Pending level-up requests are flushed before the rune panel opens.
            CommitClickRequests();
            CommitPressRequests();
            RuneDetails.SetInfo(mSkillId, RuneId);
        }
        
        // Tells listeners whether the rune panel is open.
        Single<EventManager>.Instance.SendEvent<bool>("SkillPageSetBack", RuneId > 0);

        // The badge shows exactly when the slot is unlocked and a level-up is possible.
        mNotificationObj.SetActive(!isLocked && !mIsMaxLevel && mIsLevelOK && mIsSurfficient);
        mLevelUpButton.Initialize(mLevelUpBtnModel);
    }

    void OnLevelUpClicked()
    {
        // During a forced guide, one level is requested directly, without local application or
        // batching.
        if(Single<GuideCenter>.Instance.IsInForceGuide)
        {
            RequestLevelUp(1);
            return;
        }

        // A finished process is reset and re-registered so it can gather new clicks.
        if(mRequestProcess.IsFinished())
        {
            mRequestProcess.Reset();
            Single<ProcessManager>.Instance.Add(mRequestProcess);
        }

        mRequestProcess.AddNewRequest();

        if(mGoNext)
        {
            mGoNext = false;
            CommitClickRequests();
            CommitPressRequests();
            Single<EventManager>.Instance.SendEvent("NextLevelUpSkill");
        }
    }

    void OnPress(GameObject go, bool isPressed)
    {
        if(Single<GuideCenter>.Instance.IsInForceGuide)
        {
            return;
        }


        // Restarts only at the start of a press; releases are just forwarded.
        if(isPressed && mPressRequestProcess.IsFinished())
        {
            mPressRequestProcess.Reset();
            Single<ProcessManager>.Instance.Add(mPressRequestProcess);
        }
        
        mPressRequestProcess.OnPress(isPressed);
    }
    
    bool OnLevelUp(string parameters)
    {
        mGoNext = false;

        if(!mIsSurfficient)
            GameInfo.CheckResource(CostResourceType.SkillPoint, int.MaxValue);

        // E.g. with enough points at level 3 of max 10 and the player level met, the request
        // proceeds. A max-level or player-level block shows a popup and returns false.
        bool isRequest = (mIsSurfficient && !mIsMaxLevel && mIsLevelOK);

        if (!isRequest)
        {
            if (mIsMaxLevel)
            {
                Single<UIHandler>.Instance.ShowPopView(Localization.Get("SkillMaxLvLimit"));
            }
            else if(!mIsLevelOK)
            {
                Single<UIHandler>.Instance.ShowPopView(Localization.Get("SkillLvLimit"));
            }

            return false;
        }
                

        int originalSkillLv = GameInfo.UserInfo.GetSkillLevel(mSkillId);
        // The level rises locally before the server confirms, e.g. 3 to 4. OnLevelUpResponse
        // resyncs from the reply's cache, and OnLevelUpError refetches the page data.
        GameInfo.UserInfo.SetSkillLevel(mSkillId, originalSkillLv + 1);
        
        mSkillLvUpAnim.Play(null);

        SoundMgr.GetSingle().play_se("ui_skillup", false, 0.0f, false);

        Single<EventManager>.Instance.SendEvent("SkillUpdate");
        Single<EventManager>.Instance.SendEvent("UserInfoChanged");
        Refresh();

        // Uses the flags that Refresh just recomputed for the new level.
        mGoNext = !mIsSurfficient || !mIsLevelOK;

        return isRequest;
    }

    void OnLevelUpResponse(uint id, object msg)
    {
        NetworkFrame.NetMsg returnMsg = msg as NetworkFrame.NetMsg;
        GameInfo.SyncUserDataAndGetResult(returnMsg.cache);

        Single<EventManager>.Instance.SendEvent("SkillUpdate");
        Single<GuideCenter>.Instance.CheckPoint("BeginClick");
        Single<EventManager>.Instance.SendEvent("UserInfoChanged");
        Refresh();
    }

    void OnLevelUpError(uint id, object err)
    {
        NetworkFrame.CommonMsg errMsg = err as NetworkFrame.CommonMsg;
        // Unblocks input before showing the server's message.
        Blocker.Instance.Block = false;

        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, errMsg.msg);
        
        // refresh;
        NetworkFrame.NetworkArgument netArgument = new NetworkFrame.NetworkArgument();
        netArgument.AddParam("$id", (string)GameInfo.Cookie);

        // Refetches the full skill page data, whose handler replaces user info with
        // InfoTransactionType.Set and redraws.
        NetworkFrame.NetworkHandler.Instance.Request((uint)ProtocalEnum.GetSkillPageData,
                                                     netArgument,
                                                     OnSkillDataResponse);
    }

    void OnSkillDataResponse(uint id, object msg)
    {
        NetworkFrame.CheckinMsg returnMsg = msg as NetworkFrame.CheckinMsg;
        NetworkFrame.UserDataMsg userData = returnMsg.data;

        GameInfo.UserInfo.UpdateUserInfo(userData, InfoTransactionType.Set);
        Refresh();
        Single<EventManager>.Instance.SendEvent("UserInfoChanged");
    }

    /// <summary>
    /// increaseLv is sent as its ToString text under "num", with the slot under "pos"; the guided
    /// path passes 1.
    /// </summary>
    void RequestLevelUp(object increaseLv)
    {
        NetworkFrame.NetworkArgument userInfoArg = new NetworkFrame.NetworkArgument();
        userInfoArg.AddParam("$id", (string)GameInfo.Cookie);
        userInfoArg.AddParam("pos", mSkillPos.ToString());
        userInfoArg.AddParam("num", increaseLv.ToString());

        NetworkFrame.NetworkHandler.Instance.Request((uint)ProtocalEnum.SkillLevelUp,
                                                     userInfoArg,
                                                     OnLevelUpResponse,
                                                     OnLevelUpError);
    }

    void RuneModelConvertor(JDNSkillFw data, RuneNodeModel target)
    {
        // The rune's entry is the one whose r_p equals the rune's pos; if the skill is absent, the
        // icon becomes "-".
        JDNSkillSub runeConfig = (SkillHelper.Table.ContainsKey(data.skill.id)) ? SkillHelper.Table.GetElement(data.skill.id).Coll.Find(skill => { return skill.r_p == data.pos; }) : 
            null;

        target.ID = data.id;
        target.Icon = runeConfig != null ? runeConfig.i.ToString() : "-";
        target.IsSelected = RuneId == data.id;
        target.LimitLevel = data.skill.lv;
        target.RuneId = data.id;

        // Same state rule as RuneDetails.Refresh, but against mCurRuneId.
        if( target.IsLocked )
            target.State = RuneState.Locked;
        else
            target.State = (mCurRuneId == target.RuneId) ? RuneState.Actived : RuneState.Deactived;

    }

    void OnRuneSelect()
    {
        var runeNode = UIPoolListNode.s_current as RuneNodeView;
        RuneNodeModel runeData = runeNode.Data;

        for (int i = 0; i < mRuneModelList.Count; i++)
        {
            // Marks only the clicked rune as selected.
            mRuneModelList[i].IsSelected = mRuneModelList[i].RuneId == runeData.RuneId;
        }

        
        // Clicking the selected rune again deselects it, e.g. rune 7 clicked twice sets RuneId to
        // 7 and then 0.
        if (RuneId != runeData.RuneId)
            RuneId = runeData.RuneId;
        else
            RuneId = 0;

        Refresh();

    }

    void ActiveRune(int runeId)
    {
        // Any activation deselects, so the next Refresh hides RuneDetails.
        ClearSeletedRune();
    }

    void OnDestroy()
    {
        // Pairs with the three listeners added in Awake.
        Single<EventManager>.Instance.RemoveListener("SkillUpdate", UpdatePage);
        Single<EventManager>.Instance.RemoveListener("UserInfoChanged", UpdatePage);
        Single<EventManager>.Instance.RemoveListener<int>("ActiveRune", ActiveRune);
    }

    void OnEnable()
    {
        // Level-up effects start hidden each time the panel is enabled.
        mLevelUpEffectObj1.SetActive(false);
        mLevelUpEffectObj2.SetActive(false);
        mGlowBig.SetActive(false);
    }
}
