/*
 * Shows the player's honor rank and lets them spend honor points on attributes. RefreshView
 * rebuilds the page from GameInfo.UserInfo and the StaticDatar honor tables: the current and next
 * rank, experience progress, up to three hints about the next rank, the attribute rows and the
 * per-rank effect list. Each attribute click is applied to the local data at once and queued in a
 * HonorRequestProcess, which sends the collected clicks in one request when it ends. The server
 * reply raises TopLvUpdate, which refreshes the page again. Resetting points goes through a
 * confirm dialog, a server request and a delayed count-up animation.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;

public class HonorPage : View
{
    [UIComponent("IntoStar", UIComponentAttribute.E_KeyType.Name, true)]
    public UIAnimController IntoStarAnim;

    [UIComponent("CloseButton", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mCloseBtn;

    [UIComponent("ExpProgress", UIComponentAttribute.E_KeyType.Name, true)]
    private UIProgressBar mExpProgress;

    [UIComponent("ProgressLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mProgressLabel;

    [UIComponent("MaxProgressLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject    mMaxProgressLabelObj;

    [UIComponent("TotalTopLvPointLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mTotalTopLvPointLabel;

    [UIComponent("ResourceCostUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private ResourceCostUnit mResourceCostUnit;

    [UIComponent("ResetButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mResetButton;

    private ResourceCostModel mResetCostModel = new ResourceCostModel();

    private BtnModel mResetButtonModel        = new BtnModel();

    [UIComponent("CurPointLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mCurPointLabel;

    [UIComponent("AttributeOperationNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mAttributeOperationNodeObj;

    [UIComponent("AttributePoolList", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mAttributePoolList;

    [UIComponent("Exp", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mExpObj;

    [UIComponent("ReachMaxLv", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mReachMaxLvObj;

    [UIComponent("ResetAnim", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mResetAnim;

    [UIComponent("Offset/RightContent/CurTopLvPoints/UI_TopLvPage_reset/UI_TopLvPage_reset", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mResetEffectObj;

    [UIComponent("BigDigital", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mDigitalEffect;

    [UIComponent("RankTexture", UIComponentAttribute.E_KeyType.Name, true)]
    private UITexture mRankTexture;

    [UIComponent("RankNameLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel   mRankNameLabel;

    [UIComponent("RankLvLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel   mRankLvLabel;

    [UIComponent("RankAttrButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mRankAttrButton;

    [UIComponent("LevelUpHintLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mLevelUpHintLabel;

    [UIComponent("BuffLabel1", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mBuffLabel1;

    [UIComponent("BuffLabel2", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mBuffLabel2;

    [UIComponent("BuffLabel3", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mBuffLabel3;

    [UIComponent("StarLabel1", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mStarLabel1;

    [UIComponent("StarLabel2", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mStarLabel2;

    [UIComponent("StarLabel3", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel       mStarLabel3;

    [UIComponent("TotalEffectList", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject     mTotalEffectListObj;

    [UIComponent("TotalEffectListPanel", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList    mTotalEffectPoolList;

    [UIComponent("TotalEffectNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject     mTotalEffectNodeObj;

    [UIComponent("InputMask", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mMask;

    /// <summary>
    /// Whether the total effect list is shown; OnRankAttr flips it and RefreshView applies it to
    /// mTotalEffectListObj.
    /// </summary>
    private bool mShowEffectList;

    private List<AttributeOperationNodeModel> mAttributeModelList = new List<AttributeOperationNodeModel>();

    private BtnModel mRankAttrButtonModel = new BtnModel();

    private List<UILabel>   mBuffLabelList = new List<UILabel>();

    private List<UILabel> mStarLabelList = new List<UILabel>();

    private List<HonorAttrEffectModel> mAttrModelList = new List<HonorAttrEffectModel>();

    /// <summary>
    /// Scratch effect reused by AttrNodeModelConvertor for each row, only to look up the attribute
    /// name.
    /// </summary>
    private AttrEffect mTempEffectModel = new AttrEffect();

    private Color mEffectEnableColor    = Color.white;

    private Color mEffectDisableColor   = Color.gray;

    private Color mValueEnableColor     = Color.yellow;

    private Color mValueDisableColor    = Utility.GetColorFrom255(92, 122, 132, 255);

    /// <summary>
    /// Seconds between the reset reply and RestoreEffect's refresh and count-up.
    /// </summary>
    public float ResetWaitTime = 0.5f;

    [UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mGuideBtnObj;

    private EventDelegate mAddAttrDelegate;

    /// <summary>
    /// Unspent honor points: the current rank's point total minus HonorHelper.AddedAttributes().
    /// Each RefreshView recomputes it, and AttrNodeModelConvertor reads it to enable the + buttons.
    /// </summary>
    private int mCurPoints;

    private TabMenu trainMenu;

    /// <summary>
    /// Collects attribute clicks. It is created once in Awake and is added to the ProcessManager
    /// again by OnAddAttr whenever it has finished.
    /// </summary>
    private HonorRequestProcess mRequestProcess;

    /// <summary>
    /// Unspent points just before a reset, kept so RestoreEffect can count up from them.
    /// </summary>
    private int mPrevPoints;

    /// <summary>
    /// Attribute list stored by EffectFilter and read by EffectConvertor. It holds the full attr
    /// list of whichever entry the filter stored last, not a diff.
    /// </summary>
    private List<AttrEffect> mAttrDiff = new List<AttrEffect>();

    public override bool FullScreen
    {
        get
        {
            return true;
        }
    }

	void Awake()
    {
        // Binds every UIComponent field here, so all later steps can use them.
        UIComponentAttribute.InitComponents(gameObject, this);

        UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);

        mResetButtonModel.LabelMsg = Localization.Get("TopLvResetPoint");
        mResetButtonModel.EventHandler = new EventDelegate(OnReset);

        mResetButton.Initialize(mResetButtonModel);
        mAttributeOperationNodeObj.AddComponent<AttributeOperationNode>();
        mAttributeOperationNodeObj.SetActive(false);
        mAddAttrDelegate = new EventDelegate(OnAddAttr);
        EventDelegate.Set(mCloseBtn.onClick, () =>
        {
            UIHandler.Instance.ShowLastPage();
        });

        mResetCostModel.HeadMsg = Localization.Get("EquipCostHead");
        int price = 0;
        // A missing or non-numeric honorReset value leaves price at 0, which hides the cost
        // display.
        int.TryParse(StaticDatar.G.m_base_dic.GetElement("honorReset").val, out price);
        mResetCostModel.Price = price;
        mResetCostModel.ResourceId = 10001;
        mResourceCostUnit.gameObject.SetActive(price > 0);
        mResourceCostUnit.Initialize(mResetCostModel);

        mRequestProcess = new HonorRequestProcess();
        ProcessManager.Instance.Add(mRequestProcess);

        UIHandler.Instance.AddControl("HonorPage", "TopBar", 4, null);
        // trainMenu is only assigned in this callback, and RefreshView reads it.
        UIHandler.Instance.AddControl("HonorPage", "TabMenu", 0, delegate(GameObject go)
        {
            trainMenu = go.GetComponent<TabMenu>();
            trainMenu.Initalize(TrainMenuHelper.TabModelList);
            trainMenu.Selector.Select(0);
        });

        mRankAttrButtonModel.LabelMsg = Localization.Get("RankAttrBtn");
        mRankAttrButtonModel.EventHandler = new EventDelegate(OnRankAttr);

        mRankAttrButton.Initialize(mRankAttrButtonModel);

        mBuffLabelList.Add(mBuffLabel1);
        mBuffLabelList.Add(mBuffLabel2);
        mBuffLabelList.Add(mBuffLabel3);

        mStarLabelList.Add(mStarLabel1);
        mStarLabelList.Add(mStarLabel2);
        mStarLabelList.Add(mStarLabel3);

        mTotalEffectNodeObj.AddComponent<HonorAttrEffectNode>();
        mTotalEffectNodeObj.SetActive(false);

        // Clicking the input mask toggles the effect list, the same as the rank attribute button.
        UIEventListener.Get(mMask).onClick = OnShowEffectGo;

        // Replies to attribute requests raise TopLvUpdate. OnDestroy removes this listener.
        EventManager.Instance.AddListener("TopLvUpdate", RefreshView);

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;
    }

    public override void RefreshView()
    {
        base.RefreshView();
        string arg = UIHandler.Instance.GetPageInfo("HonorPage").arg;
        // The tab menu is hidden when the page was opened with the zhanchang argument.
        trainMenu.gameObject.SetActive(arg != "zhanchang");

        int curLv = GameInfo.UserInfo.HonorLv;
        JDhonor curRank = new JDhonor();
        JDhonor targetRank = new JDhonor();

        // If the level has no table entry, curRank stays a blank JDhonor.
        if (StaticDatar.G.m_honor_dic.ContainsKey(curLv))
        {
            curRank = StaticDatar.G.m_honor_dic[curLv];
        }

        // At the top level the target is the last entry of m_honor_list; otherwise it is the next
        // level. The label visibility set in both branches is replaced further down based on
        // topLevel.
        if (HonorHelper.TopLvRoof(curLv))
        {
            mMaxProgressLabelObj.SetActive(false);
            mProgressLabel.gameObject.SetActive(true);
            targetRank = StaticDatar.G.m_honor_list[StaticDatar.G.m_honor_list.Count - 1];
        }
        else
        {
            mMaxProgressLabelObj.SetActive(false);
            mProgressLabel.gameObject.SetActive(true);
            targetRank = StaticDatar.G.m_honor_dic[curLv + 1];
        }

        mRankNameLabel.text = curRank.rankName;
        mRankLvLabel.text = curRank.lv.ToString();

        int lightControl = 0;
        bool attrBuff = false;
        // The first hint appears only if the next rank raises at least one attribute value.
        List<AttrEffect> attrDiff = BasicHelper.DiffEffects(targetRank.attr, curRank.attr);
        for (int i = 0; i < attrDiff.Count; i++)
        {
            if (attrDiff[i].val > 0)
            {
                attrBuff = true;
                break;
            }
        }

        // Hints fill the three labels in order, and lightControl counts how many are used. For
        // example, a rank that brings new points and a title but no stronger attributes fills
        // labels 0 and 1, then hides label 2 and its star.
        if (attrBuff)
        {
            mBuffLabelList[lightControl].text = Localization.Format("HonorRankAttrHint", targetRank.rankName);
            lightControl++;
        }

        if (curRank.point != targetRank.point)
        {
            mBuffLabelList[lightControl].text = Localization.Format("HonorPointHint", (targetRank.point - curRank.point).ToString());
            lightControl++;
        }

        if (StaticDatar.G.m_NTitle_dic.ContainsKey(targetRank.title))
        {
            JDNTitle titleInfo = StaticDatar.G.m_NTitle_dic[targetRank.title];
            mBuffLabelList[lightControl].text = Localization.Format("HonorTitleHint", titleInfo.name);
            lightControl++;
        }
        
        for (int i = 0; i < mBuffLabelList.Count; i++)
        {
            mBuffLabelList[i].gameObject.SetActive(i < lightControl);
            mStarLabelList[i].gameObject.SetActive(i < lightControl);
        }


        int curExp = GameInfo.UserInfo.HonorExp;
        // Experience is shown relative to the current rank's threshold. With curRank.exp 100,
        // targetRank.exp 300 and HonorExp 150, the label reads 50/200 and the bar 0.25. Below the
        // threshold the value clamps to 0, and at the top level the bar is full.
        int relativeExp = Mathf.Max(0, GameInfo.UserInfo.HonorExp - curRank.exp);
        int relativeTotal = targetRank.exp - curRank.exp;
        bool topLevel = HonorHelper.TopLvRoof(curLv);
        mProgressLabel.text = string.Format("[00FF00]{0}[-]/{1}", relativeExp, relativeTotal);
        mProgressLabel.gameObject.SetActive(!topLevel);
        mMaxProgressLabelObj.SetActive(topLevel);
        mExpProgress.value = topLevel ? 1.0f : (float)relativeExp / (float)relativeTotal;
        mTotalTopLvPointLabel.text = curRank.point.ToString();

        mLevelUpHintLabel.text = topLevel ? Localization.Format("HonorLevelHint", curRank.rankName, curRank.lv) : Localization.Format("HonorLevelUpHint", curRank.rankName, curRank.lv, targetRank.rankName, targetRank.lv);

        // Points not yet spent on attributes; ShowNotification uses the same formula.
        mCurPoints = curRank.point - HonorHelper.AddedAttributes();
        mCurPointLabel.text = mCurPoints.ToString();

        Single<ResourceLoad.TextureHandler>.Instance.LoadHonorRank(curRank.rank, delegate(Texture2D texture)
        {
            mRankTexture.mainTexture = texture;
        });

        List<JDhonorAttr> attrNodeInfo = HonorHelper.GetTopLvAttrInfo(GameInfo.UserInfo.Occupation);
        // Rows are rebuilt through AttrNodeModelConvertor, which reads mCurPoints, so this must
        // run after mCurPoints is set.
        attrNodeInfo.ConvertToList(ref mAttributeModelList, AttrNodeModelConvertor);
        mAttributePoolList.Initialize(mAttributeModelList);

        mReachMaxLvObj.SetActive(topLevel);

        // Reset is offered only once at least one point has been spent.
        mResetButtonModel.IsEnabled = mCurPoints < curRank.point;
        mResetButton.Initialize(mResetButtonModel);

        // EffectFilter and EffectConvertor share mAttrDiff while the honor entries are converted.
        StaticDatar.G.m_honor_list.ConvertToListWithIndex(ref mAttrModelList, EffectConvertor, EffectFilter);
        mTotalEffectPoolList.Initialize(mAttrModelList);

        mTotalEffectListObj.SetActive(mShowEffectList);
    }

    /// <summary>
    /// Fills one attribute row. Values are in hundredths when the attribute is shown as a
    /// percentage or has type 1. For example, val 50, type 1, 3 points added and max 10 give Value
    /// "+0.5%" and Progress "1.5%/5%" in white. Once the added points reach max, the text turns
    /// green and the + button is disabled.
    /// </summary>
    private void AttrNodeModelConvertor(JDhonorAttr data, AttributeOperationNodeModel target)
    {
        mTempEffectModel.id = data.key;
        mTempEffectModel.val = data.val;
        mTempEffectModel.type = data.type;
        mTempEffectModel.sub = data.sub;
        JDNAttrDesc attrDesc = StaticDatar.G.m_NAttrDesc_dic.GetElement(data.key);
        bool usePercentage = attrDesc.showPercentage == 1 || data.type == 1;
        int ratio = usePercentage ? 100 : 1;
        target.AttrName = BasicHelper.AttrName(mTempEffectModel);
        target.IconName = data.icon;
        float resultValue = (float)(data.val * HonorHelper.AttrValue(data.id)) / (float)ratio;
        float resultDocValue = (float)(data.max * data.val) / (float)ratio;
        target.AttrId = data.key;
        target.Value = "+" + ((float)data.val / (float)ratio).ToString() + (usePercentage ? "%" : string.Empty);
        bool reachMax = data.max > 0 && HonorHelper.AttrValue(data.id) >= data.max;
        string color = reachMax ? "[00FF00]" : "[FFFFFF]";
        target.ReachMax = reachMax;
        target.Progress = string.Format("{3}{0}{2}{1}{2}", resultValue.ToString(), data.max > 0 ? "/" + resultDocValue.ToString() : string.Empty, usePercentage ? "%" : string.Empty, color);
        target.IncBtnModel.LabelMsg = "+";
        // The + button carries the id and then the key; OnAddAttr reads them back in that order.
        target.IncBtnModel.EventArgs = new int[] { data.id, data.key };
        target.IncBtnModel.EventHandler = mAddAttrDelegate;
        target.IncBtnModel.IsEnabled = !reachMax && mCurPoints > 0;
        target.IncBtnModel.IsActived = true;
        target.IncBtnModel.SpriteName = "common_button_h2";
    }

    /// <summary>
    /// Builds one row of the rank effect list. Ranks the player has reached (HonorLv at least the
    /// entry's id) get the enable colours, and the rest get the grey ones. Each effect in mAttrDiff
    /// is appended through its desc format: an id above 0 fills only the value, and any other id
    /// also gets the attribute name for the player.
    /// </summary>
    private void EffectConvertor(JDhonor data, HonorAttrEffectModel target, int index)
    {
        target.Rank = data.rank;
        if (GameInfo.UserInfo.HonorLv >= data.id)
        {
            target.RankName = BasicHelper.HexCode(mEffectEnableColor) + data.rankName;
            target.Effect = BasicHelper.HexCode(mValueEnableColor);
            for (int i = 0; i < mAttrDiff.Count; i++)
            {
                if (mAttrDiff[i].id > 0)
                {
                    target.Effect += ((string.Format(mAttrDiff[i].desc, mAttrDiff[i].val)) + " ");
                }
                else
                {
                    target.Effect += (string.Format(mAttrDiff[i].desc, BasicHelper.AttrName(mAttrDiff[i], GameInfo.UserInfo), mAttrDiff[i].val) + " ");
                }
            }
        }
        else
        {
            target.RankName = BasicHelper.HexCode(mEffectDisableColor) + data.rankName;
            target.Effect = BasicHelper.HexCode(mValueDisableColor);
            for (int i = 0; i < mAttrDiff.Count; i++)
            {
                if (mAttrDiff[i].id > 0)
                {
                    target.Effect += ((string.Format(mAttrDiff[i].desc, mAttrDiff[i].val)) + " ");
                }
                else
                {
                    target.Effect += (string.Format(mAttrDiff[i].desc, BasicHelper.AttrName(mAttrDiff[i], GameInfo.UserInfo), mAttrDiff[i].val) + " ");
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the entry adds a positive attribute with sub 0 compared with the previous
    /// entry (for the first entry, any such attribute at all), and true otherwise. It also stores
    /// the entry's full attr list in mAttrDiff: always for the first entry, and for later entries
    /// only when such a gain is found.
    /// </summary>
    private bool EffectFilter(JDhonor data, int index)
    {
        bool normalBuff = false;
        JDhonor formerInfo = (index < StaticDatar.G.m_honor_list.Count && index - 1 >= 0) ? StaticDatar.G.m_honor_list[index - 1] : null;
        if (formerInfo != null)
        {
            List<AttrEffect> attrDiff = BasicHelper.DiffEffects(data.attr, formerInfo.attr);
            for (int i = 0; i < attrDiff.Count; i++)
            {
                if (attrDiff[i].val > 0 && attrDiff[i].sub == 0)
                {
                    normalBuff = true;
                    break;
                }
            }

            if (normalBuff)
            {
                mAttrDiff = data.attr;
            }
        }
        else
        {
            mAttrDiff = data.attr;
            for (int i = 0; i < data.attr.Count; i++)
            {
                if (data.attr[i].val > 0 && data.attr[i].sub == 0)
                {
                    normalBuff = true;
                    break;
                }
            }
        }
        return !normalBuff;
    }

    private void OnAddAttr()
    {
        // The clicked button comes from UIPoolListNode.s_current, and its EventArgs hold the id
        // and key set by AttrNodeModelConvertor.
        BtnView obj = UIPoolListNode.s_current as BtnView;
        int attrId = (obj.Data.EventArgs as int[])[0];
        int pageLeft = (obj.Data.EventArgs as int[])[1];
        // A finished process has already sent its batch, so it is reset and registered again
        // before the new click is queued.
        if (mRequestProcess.IsFinished())
        {
            mRequestProcess.ResetElapsed();
            ProcessManager.Instance.Add(mRequestProcess);
        }

        mRequestProcess.AddHonorRequest(attrId);
        // The local counter is raised at once, so RefreshView shows the spent point before any
        // server reply.
        if (!GameInfo.UserInfo.honorAttr.ContainsKey(attrId.ToString()))
        {
            GameInfo.UserInfo.honorAttr.Add(attrId.ToString(), 0);
        }

        GameInfo.UserInfo.honorAttr[attrId.ToString()]++;
        RefreshView();

        SoundMgr.GetSingle().play_se("ui_lowsuccess");
        EventManager.Instance.SendEvent<int>("TopLvAddAttrAnim", pageLeft);
        EventManager.Instance.SendEvent("TabMenuRefresh");
    }

    /// <summary>
    /// Reads the reset cost from the same honorReset entry and resource 10001 as the cost display.
    /// The dialog opens only when GameInfo.CheckResource passes, and confirming sends the reset
    /// request with the session cookie.
    /// </summary>
    private void OnReset()
    {
        int reward = 0;
        int.TryParse(StaticDatar.G.m_base_dic.GetElement("honorReset").val, out reward);
        int rewardId = 10001;
        string rewardName = Localization.Get("ResetHonorPoints");
        // The message is '&'-joined, with localized entry 4181 first, then the resource id, the
        // amount and the name.
        string msg = string.Format("{3}&{0}&{1}&{2}", rewardId, reward, rewardName, Localization.Get(4181)); 
        if (GameInfo.CheckResource(rewardId, reward))
        {
            UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, msg, delegate(string btnMsg)
            {
                if (btnMsg == "confirm")
                {
                    NetworkArgument arg = new NetworkArgument();
                    arg.AddParam("$id", (string)GameInfo.Cookie);
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_HONOR_RESET, arg, OnAttrResetResponse);
                }
            });
        }
    }

    private void OnAttrResetResponse(uint id, object msg)
    {
        StringMsg strMsg = msg as StringMsg;

        // Keeps the unspent points from before the sync so RestoreEffect can count up from them.
        mPrevPoints = mCurPoints;
        // Local attribute counts are emptied before the server data is synced in.
        GameInfo.UserInfo.honorAttr.Clear();
        GameInfo.SyncUserDataAndGetResult(strMsg.cache, false, false, true);
        TimerMgr.Instance.Wait(ResetWaitTime, RestoreEffect);
        // The animation is stopped before Play so that each reset starts it again.
        mResetAnim.Stop();
        
        mResetEffectObj.SetActive(false);
        mResetAnim.Play();
        SoundMgr.GetSingle().play_se("ui_skillup");
        EventManager.Instance.SendEvent("TabMenuRefresh");
        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// RefreshView writes the new point count, then the label is set back to mPrevPoints.
    /// DigitalChangeEffect then counts from the old number up to the current level's full point
    /// total; for example, 3 unspent of 20 counts from 3 to 20. mDigitalEffect plays when the count
    /// ends.
    /// </summary>
    private void RestoreEffect()
    {
        RefreshView();
        mCurPointLabel.text = mPrevPoints.ToString();
        JDhonor honorInfo = StaticDatar.G.m_honor_dic.GetElement(GameInfo.UserInfo.HonorLv);
        DigitalChangeEffect.Begin(mCurPointLabel, honorInfo.point, 10f, () =>
            {
                mDigitalEffect.Play();
            }
        );
    }

    /// <summary>
    /// Toggles the total effect list; RefreshView applies the flag.
    /// </summary>
    private void OnRankAttr()
    {
        mShowEffectList = !mShowEffectList;
        RefreshView();
    }

    private void OnShowEffectGo(GameObject go)
    {
        OnRankAttr();
    }

    void OnDestroy()
    {
        // Pairs with the TopLvUpdate listener added in Awake.
        EventManager.Instance.RemoveListener("TopLvUpdate", RefreshView);
    }

    public override void CloseView()
    {
        base.CloseView();

        CharacterPage.BackFromSky = true;
    }

    /// <summary>
    /// Static check that needs no page instance. It returns false when the HonorPage system is not
    /// open. Otherwise it returns true only if the current level has a table entry and points are
    /// left unspent, using the same formula as mCurPoints.
    /// </summary>
    public static bool ShowNotification()
    {
        JDSystemOpen info = GameInfo.PageRightDic.GetElement("HonorPage");
        if (!BasicHelper.IsOpen(info))
        {
            return false;
        }

        bool show = false;
        int curLv = GameInfo.UserInfo.HonorLv;

        if (StaticDatar.G.m_honor_dic.ContainsKey(curLv))
        {
            JDhonor curRank = StaticDatar.G.m_honor_dic[curLv];
            int remainPoint = curRank.point - HonorHelper.AddedAttributes();

            show = remainPoint > 0;
        }

        return show;
    }

    void OnEnable()
    {
        // The reset effect object is hidden each time the page is enabled.
        mResetEffectObj.SetActive(false);
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(31);
    }
}

/// <summary>
/// Collects attribute clicks into one NC_MSG_HONOR_POINT request. The constructor sets a timeout, 1
/// by default, and every AddHonorRequest calls ResetElapsed; End sends what was collected.
/// </summary>
public class HonorRequestProcess : WaitProcess
{
    private int mAttrId;

    /// <summary>
    /// Click counts per attribute id since the last send.
    /// </summary>
    private Dictionary<int, int> mRequestPool = new Dictionary<int, int>();

    public HonorRequestProcess(float timeout = 1)
    {
        this.SetTimeout(timeout);
    }

    public void AddHonorRequest(int attrId)
    {
        if (!mRequestPool.ContainsKey(attrId))
        {
            mRequestPool.Add(attrId, 0);
        }

        mRequestPool[attrId]++;

        ResetElapsed();
    }

    public override void End()
    {
        base.End();
        // Serializes the pool as comma-separated id,count pairs: {5: 2, 7: 1} gives "5,2,7,1". An
        // empty pool sends nothing, and the pool is cleared after the request so later clicks
        // start a new batch.
        string arg = string.Empty;
        int count = 0;

        foreach (var pair in mRequestPool)
        {
            arg += (pair.Key.ToString() + ",");
            arg += pair.Value.ToString();
            if (count < mRequestPool.Count - 1)
            {
                arg += ",";
            }
            count++;
        }

        if (string.IsNullOrEmpty(arg))
        {
            return;
        }

        NetworkArgument netArg = new NetworkArgument();
        netArg.AddParam("$id", (string)GameInfo.Cookie);
        netArg.AddParam("data", arg);

        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_HONOR_POINT, netArg, OnAddAttrResponse);

        mRequestPool.Clear();
    }

    private void OnAddAttrResponse(uint id, object msg)
    {
        // Syncs the returned user data and raises TopLvUpdate, which makes HonorPage refresh.
        IntMsg intMsg = msg as IntMsg;

        GameInfo.SyncUserDataAndGetResult(intMsg.cache, false, false, true);

        FightValueChangeControl.ShowFightValueChange();

        EventManager.Instance.SendEvent("TopLvUpdate");


    }
}
