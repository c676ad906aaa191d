/*
 * Drives the floor-climbing screen: it reads the player's progress from AmbitHelper and GameInfo
 * and redraws the whole page in RefreshView, and it sends the fill and fight requests to the
 * server. RefreshView picks one of four PageState layouts through GetPageState and fills three
 * effect lists: next-floor gains, a collapsible total list and a full list shown at max level. A
 * fill sends mConsumeCount, which RefreshView computed. The reply animates the bars toward
 * mTargetProgress, then refreshes the page again. A level change seen on a refresh with the
 * "showattr" argument plays the break-out sequence and queues attribute pop-ups, and the last
 * pop-up triggers another refresh. Input is blocked through EventManager while animations run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class AmbitPage : View
{
    /// <summary>
    /// Layout chosen by GetPageState. The order of its checks decides which state wins when several
    /// conditions hold.
    /// </summary>
    public enum PageState
    {
        LevelLimited,
        Fill,
        Full,
        TopFloor,
    }

    [UIComponent("IntoStar")]
    public UIAnimController IntoStarAnim;

    [UIComponent("RepeatBg")]
    RepeatBackground mRepeatBg;
    [UIComponent("HammerProgress")]
    UIProgressBar mHammerProgress;
    [UIComponent("BlessingProgress")]
    UIProgressBar mBlessingProgress;
    [UIComponent("BlessingProgressLabel")]
    UILabel mBlessingProgressLabel;
    [UIComponent("BlessingDestLabel")]
    UILabel mBlessingDestLabel;
    [UIComponent("BreakLimitLabel")]
    UILabel mBreakLimitLabel;
    [UIComponent("BreakLimit")]
    GameObject mBreakLimit;
    [UIComponent("BreakLimitBtn")]
    UIButton mBreakLimitBtn;
    [UIComponent("AttrPopPos")]
    Transform mAttrPopPos;
    [UIComponent("FillButton")]
    BtnView mFillButton;
    BtnModel mFillBtnModel = new BtnModel();

    /// <summary>
    /// Bar fraction the fill animation springs to. RefreshView sets it before the fill request, so
    /// the animation goes to the predicted value, not the value in the server reply.
    /// </summary>
    float mTargetProgress = 1;

    [UIComponent("Offset/RightContent/OpPanel/Description/BlessingFullDescLabel")]
    UILabel mBlessingFullDescLabel;
    [UIComponent("FillDescLabel")]
    UILabel mFillDescLabel;
    [UIComponent("LvFullDescLabel")]
    UILabel mLvFullDescLabel;
    [UIComponent("LvLimit")]
    GameObject mLvLimitObject;
    [UIComponent("LvLimitNumLabel")]
    UILabel mLvLabel;

    [UIComponent("CostItemPos")]
    Transform mCostItemPos;

    [UIComponent("CurEffectList")]
    GameObject mCurEffectListObject;
    [UIComponent("EffectListPanel")]
    UINodeList mEffectPoolList;
    List<DotEffectNodeModel> mCurEffectList = new List<DotEffectNodeModel>();

    [UIComponent("EffectNode")]
    GameObject mEffectNodeObject;
    EffectNode mEffectNode;

    [UIComponent("FromFloorLabel")]
    UILabel mFromFloorLabel;
    [UIComponent("ToFloorLabel")]
    UILabel mToFloorLabel;

    [UIComponent("TotalButton")]
    BtnView mTotalButton;

    [UIComponent("TotalEffectList")]
    GameObject mTotalEffectListObject;
    [UIComponent("TotalEffectListPanel")]
    UINodeList mTotalEffectPoolList;
    /// <summary>
    /// Rows for the collapsible total panel, built with the colon convertors. mTotalEffectList
    /// holds the plain rows used by the max-level panel.
    /// </summary>
    List<DotEffectNodeModel> mTotalEffectColonList = new List<DotEffectNodeModel>();
    List<DotEffectNodeModel> mTotalEffectList = new List<DotEffectNodeModel>();

    [UIComponent("TotalEffectNode")]
    GameObject mTotalEffectNodeObject;
    EffectNode mTotalEffectNode;

    [UIComponent("FullEffectList")]
    GameObject mFullEffectListObject;
    [UIComponent("FullEffectListPanel")]
    UINodeList mFullEffectPoolList;

    [UIComponent("FullEffectNode")]
    GameObject mFullEffectNodeObject;
    EffectNode mFullEffectNode;

    [UIComponent("LabelFlash")]
    Flux.FSequence mLabelFlash;
    [UIComponent("BlessingFullBg")]
    GameObject mBlessingFullBgObj;

    [UIComponent("InputMask")]
    GameObject mInputMask;

    [UIComponent("HammerPlane")]
    GameObject mHammerEffect;

    [UIComponent("UI_Gradual")]
    GameObject mHammerEffectParentObj;

    [UIComponent("UI_lighting_01")]
    GameObject mBreakOutParticleObj;

    [UIComponent("RuneAnim")]
    UIAnimController mRuneAnim;

    List<DotEffectNodeModel> mCurSkillEffectList = new List<DotEffectNodeModel>();
    List<DotEffectNodeModel> mTotalSkillEffectColonList = new List<DotEffectNodeModel>();
    List<DotEffectNodeModel> mTotalSkillEffectList = new List<DotEffectNodeModel>();

    ItemView mCostItemView;
    ItemModel mCostItemModel = new ItemModel();

    public float ToStarTime = 10;

    [UIComponent("Offset/LeftContent/EffectList/UI_AmbitPage_zengjia_glow")]
    GameObject mFloorUpEffectObj;

    [UIComponent("UI_AmbitPage_ketupo_glow")]
    GameObject mBreakLimitBtnEffectObj;
    [UIComponent("FloorUpAnim")]
    UIAnimController mFloorUpAnim;

    [UIComponent("EmptyHintLabel")]
    GameObject mEmptyHintLabelObj;

    [UIComponent("GuideBtn")]
    GameObject mGuideBtnObj;
    [UIComponent("PlayerInfoUnit")]
    PlayerInfoUnit mPlayerInfoUnit;

    /// <summary>
    /// Static, so pop-ups from every instance share one queue. AddAttrPopViewChain only starts a
    /// process when this queue is empty.
    /// </summary>
    public static Queue<AttrPopViewProcess> AttrPopViewQueue = new Queue<AttrPopViewProcess>();

    private string BlueColorStr = Utility.Convert255toString(95, 160, 186);
    private string DisableColorStr = Utility.Convert255toString(93, 119, 132);
    private Color DisableColor = Utility.GetColorFrom255(93,119,132,255);

    public float AnimLength = 1.2f;
    public float Spring = 2.5f;

    /// <summary>
    /// Binds the tagged fields, builds the buttons and controls, and sets up the hidden row
    /// templates. When Testing is true, button setup, the tab menu and the top bar are skipped.
    /// </summary>
    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);
        mFillBtnModel.LabelMsg = Localization.Get("AmbitFill");
        mFillBtnModel.EventHandler = new EventDelegate(OnFill);
        if (!Testing)
        {
            mFillButton.Initialize(mFillBtnModel);
        }

        BtnModel tModel = new BtnModel();
        tModel.LabelMsg = Localization.Get("AmbitTotalAttr");
        tModel.EventHandler = new EventDelegate(OnTotalBtn);
        if (!Testing)
        {
            mTotalButton.Initialize(tModel);
        }


        // The row templates get their node component here and are hidden. The node lists
        // presumably clone them, so the templates themselves never show.
        mEffectNode = mEffectNodeObject.AddComponent<DotEffectNode>();
        mEffectNodeObject.SetActive(false);

        mTotalEffectNode = mTotalEffectNodeObject.AddComponent<AmbitEffectNode>();
        mTotalEffectNodeObject.SetActive(false);

        mFullEffectNode = mFullEffectNodeObject.AddComponent<DotEffectNode>();
        mFullEffectNodeObject.SetActive(false);

        // The cost item cannot be operated, but its collider stays on, so the item view still gets
        // touches.
        GameObject tItemObject = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit");
        tItemObject.transform.parent = mCostItemPos;
        tItemObject.transform.localPosition = Vector3.zero;
        tItemObject.transform.localScale = Vector3.one;
        mCostItemView = tItemObject.GetComponent<ItemView>();
        mCostItemView.CanOperate = false;
        mCostItemView.GetComponent<Collider>().enabled = true;

        EventDelegate.Set(mBreakLimitBtn.onClick, RequestFight);

        // Clicking the mask toggles the total panel, so a click outside the open panel closes it.
        UIEventListener.Get(mInputMask).onClick = delegate
        {
            OnTotalBtn();
        };

        if (!Testing)
        {
            // Selects tab 1 of the training tab menu once the control is created.
            Single<UIHandler>.Instance.AddControl("AmbitPage", "TabMenu", 0, delegate(GameObject go)
            {
                TabMenu tTabMenu = go.GetComponent<TabMenu>();
                tTabMenu.Initalize(TrainMenuHelper.TabModelList);
                tTabMenu.Selector.Select(1);
            });
        }

        if (!Testing)
        {
            Single<UIHandler>.Instance.AddControl("AmbitPage", "TopBar", 4, null);
        }

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;
    }

    /// <summary>
    /// Kept across refreshes, so a redraw does not collapse a panel the player opened.
    /// </summary>
    bool mShowTotalAttr = false;

    int mNextLevel = 0;

    /// <summary>
    /// Level seen at the last refresh. RefreshView compares it to spot a floor change and uses it
    /// for the head-frame lookup.
    /// </summary>
    int mLastLv=0;

    /// <summary>
    /// Set in RequestFight before the request goes out, so FightResponse loads the stage of the
    /// floor that was current when the fight was asked for.
    /// </summary>
    int StageId=0;

    public override void RefreshView()
    {

        // The break-out sequence plays only when the page got the "showattr" argument and the
        // level changed since the last refresh. The argument is cleared right after, so later
        // refreshes (after a fill, or from the final pop-up) do not replay it.
        if (arg == "showattr" && mLastLv != AmbitHelper.AmbitLevel)
        {
            SuccessfuleSequence();
        }

        arg = string.Empty;

        mLastLv = AmbitHelper.AmbitLevel;



        mHammerEffect.SetActive(true);
        // Keeps x and y and sets the particle's local z to the negated page z plus 1. For example,
        // a page at z = 5 puts the particle at z = -4.
        mBreakOutParticleObj.transform.localPosition = new Vector3(mBreakOutParticleObj.transform.localPosition.x, mBreakOutParticleObj.transform.localPosition.y, -this.transform.localPosition.z + 1);

        base.RefreshView();

        mRepeatBg.DoReposition();

        mHammerProgress.value = AmbitHelper.Progress;

        mBlessingProgress.value = AmbitHelper.Progress;

        mBlessingDestLabel.text = "/" + AmbitHelper.CurMaxExp;
        mBlessingProgressLabel.text = AmbitHelper.BlessingValue.ToString();

        // Worked example: IncreaseBlessing 10, 3 items held, 25 points left to fill. tBlessingExp
        // is 30 and the consumable exp is min(25, 30) = 25. tConsumeCount is ceil(25/10) = 3 items
        // needed to finish. mConsumeCount, which the fill request sends, is ceil(25/10) = 3, never
        // more than the items held.
        int tBlessingExp = AmbitHelper.IncreaseBlessing * (int)GameInfo.GetCount(AmbitHelper.BlessingItemId);
        int tConsumeBlessingExp = Mathf.Min(AmbitHelper.RestBlessingValue, tBlessingExp);
        int tConsumeCount = Mathf.CeilToInt((float)AmbitHelper.RestBlessingValue / AmbitHelper.IncreaseBlessing);
        mConsumeCount = Mathf.CeilToInt((float)tConsumeBlessingExp / AmbitHelper.IncreaseBlessing);
        mCostItemModel.Initialize(AmbitHelper.BlessingItemId);
        // Shows items held over items needed to finish the bar. The icon is grayed when no item can
        // be consumed.
        mCostItemModel.CountMsg = mCostItemModel.Count.ToString() + "/" + tConsumeCount;
        mCostItemModel.IsGray = mConsumeCount == 0;
        mCostItemView.Initialize(mCostItemModel);

        // The next floor is used by CurrentSkillFilter, by the next-floor buff list and by the
        // floor labels.
        mNextLevel = AmbitHelper.AmbitLevel + 1;
        mFromFloorLabel.text = string.Format(Localization.Get("AmbitNumFloor"), AmbitHelper.AmbitLevel);
        mToFloorLabel.text = string.Format(Localization.Get("AmbitNumFloor"), mNextLevel);



        PageState tPageState = GetPageState();

        if (tPageState == PageState.Fill)
        {

            mHammerProgress.gameObject.SetActive(true);
            mBreakLimit.SetActive(false);
            mCostItemPos.gameObject.SetActive(true);
            // Example: 40 points held, 25 consumable, CurMaxExp 100. The target blessing is 65 and
            // the target progress is 0.65.
            mTargetBlessing = AmbitHelper.BlessingValue + tConsumeBlessingExp;
            mTargetProgress = (float)mTargetBlessing / (float)AmbitHelper.CurMaxExp;

            string tNextDesc = string.Empty;
            // Fill is enabled only when at least one point can be consumed, which means holding at
            // least one item while the bar is not full.
            if (tConsumeBlessingExp > 0)
            {
                mFillButton.Data.IsEnabled = true;
            }
            else
            {
                mFillButton.Data.IsEnabled = false;
            }
            // The fill hint always shows the full number of items needed, even when the player
            // holds fewer.
            tNextDesc += string.Format(Localization.Get("AmbitRestBlessing"), tConsumeCount);
            mFillDescLabel.text = tNextDesc;


            mBlessingFullDescLabel.gameObject.SetActive(false);
            mBlessingFullBgObj.SetActive(false);
            mFillDescLabel.gameObject.SetActive(true);
            mLvLimitObject.SetActive(false);
            mLvFullDescLabel.gameObject.SetActive(false);

            mFillButton.Data.IsActived = true;
            mFillButton.Refresh();
        }
        else if (tPageState == PageState.Full)
        {
            mHammerProgress.gameObject.SetActive(true);
            mBreakLimit.SetActive(true);
            mBreakLimitBtnEffectObj.SetActive(true);
            mBreakLimitBtn.isEnabled = true;
            mBreakLimitLabel.color = Color.white;
            mCostItemPos.gameObject.SetActive(false);

            mBlessingFullDescLabel.gameObject.SetActive(true);
            mBlessingFullBgObj.SetActive(true);
            mFillDescLabel.gameObject.SetActive(false);
            mLvLimitObject.SetActive(false);
            mLvFullDescLabel.gameObject.SetActive(false);

            mFillButton.Data.IsActived = false;
            mFillButton.Refresh();
            mLabelFlash.Loop = true;
            mLabelFlash.Play();
        }
        else if (tPageState == PageState.LevelLimited)
        {
            mHammerProgress.gameObject.SetActive(true);
            mBreakLimit.SetActive(true);
            mBreakLimitBtnEffectObj.SetActive(false);
            mBreakLimitBtn.isEnabled = false;
            mBreakLimitLabel.color = Color.gray;
            mCostItemPos.gameObject.SetActive(false);


            mBlessingFullDescLabel.gameObject.SetActive(false);
            mBlessingFullBgObj.SetActive(false);
            mFillDescLabel.gameObject.SetActive(false);
            mLvLimitObject.SetActive(true);
            mLvFullDescLabel.gameObject.SetActive(false);
            mLvLabel.text = AmbitHelper.LimitLevel(AmbitHelper.AmbitLevel).ToString();


            mFillButton.Data.IsActived = false;
            mFillButton.Refresh();

        }
        else if (tPageState == PageState.TopFloor)
        {
            mHammerProgress.gameObject.SetActive(true);
            mHammerProgress.value = 1;
            mBreakLimit.SetActive(false);
            mCostItemPos.gameObject.SetActive(false);

            mBlessingFullDescLabel.gameObject.SetActive(false);
            mBlessingFullBgObj.SetActive(false);
            mFillDescLabel.gameObject.SetActive(false);
            mLvLimitObject.SetActive(false);
            mLvFullDescLabel.gameObject.SetActive(true);

            mFillButton.Data.IsActived = false;
            mFillButton.Refresh();
        }

        var tUnlockSkillList = AmbitHelper.UnlockSkills(GameInfo.UserInfo.Occupation);

        // Next-floor rows are the buffs of mNextLevel. Skill rows then go through
        // CurrentSkillFilter, which compares each skill's floor with mNextLevel.
        AmbitHelper.AmbitBuffAtt(GameInfo.UserInfo.Occupation, mNextLevel).ConvertToList(ref mCurEffectList, EffectModelConvertor, EffectNodeModel.Filter);

        tUnlockSkillList.ConvertToListWithIndex(ref mCurSkillEffectList, SkillEffectModelConvertor, CurrentSkillFilter);

        mCurEffectList.AddRange(mCurSkillEffectList);
        // This loop also covers the appended skill rows, so the index+1 set by
        // SkillEffectModelConvertor is replaced by 1 for every row.
        for (int i = 0; i < mCurEffectList.Count; i++)
        {
            mCurEffectList[i].Index = 1;
        }

        mEffectPoolList.Initialize(mCurEffectList);

        mEffectPoolList.GetComponent<UIScrollView>().ResetPosition();

        //以下为下部总属性更新。
        //此处应该用的是mAmbitLevel 而不是 Next
        AmbitHelper.TotalAmbitAttr(GameInfo.UserInfo.Occupation, AmbitHelper.AmbitLevel).ConvertToList(ref mTotalEffectColonList, EffectModelConvertorColon, EffectNodeModel.Filter);
        tUnlockSkillList.ConvertToListWithIndex(ref mTotalSkillEffectColonList, SkillEffectModelConvertorColon);

        // Attribute rows get Index 1. A blank model with Index -1 then goes between them and the
        // skill rows, and the skill rows keep the index+1 set by SkillEffectModelConvertorColon.
        for (int i = 0; i < mTotalEffectColonList.Count; i++)
        {
            mTotalEffectColonList[i].Index = 1;
        }

        mTotalEffectColonList.Add(new DotEffectNodeModel() { Index = -1 });

        mTotalEffectColonList.AddRange(mTotalSkillEffectColonList);


        // The plain total list for the max-level panel. Every row, skills included, ends with
        // Index 1.
        AmbitHelper.TotalAmbitAttr(GameInfo.UserInfo.Occupation, AmbitHelper.AmbitLevel).ConvertToList(ref mTotalEffectList, TotalEffectModelConvertor, EffectNodeModel.Filter);
        tUnlockSkillList.ConvertToList(ref mTotalSkillEffectList, TotalSkillEffectModelConvertor);

        mTotalEffectList.AddRange(mTotalSkillEffectList);

        for (int i = 0; i < mTotalEffectList.Count; i++)
        {
            mTotalEffectList[i].Index = 1;
        }

        mTotalEffectPoolList.Initialize(mTotalEffectColonList);
        mFullEffectPoolList.Initialize(mTotalEffectList);

        mTotalEffectPoolList.GetComponent<UIScrollView>().ResetPosition();
        mFullEffectPoolList.GetComponent<UIScrollView>().ResetPosition();

        // Only one of the two lists shows: next-floor gains below max level, the full totals at
        // max level.
        mCurEffectListObject.SetActive(!AmbitHelper.IsMaxLevel);
        mFullEffectListObject.SetActive(AmbitHelper.IsMaxLevel);

        mEmptyHintLabelObj.SetActive(mTotalEffectColonList.Count == 0);

        mTotalEffectListObject.SetActive(mShowTotalAttr);

        // Notifies the guide system at its "EndAni" checkpoint after each redraw.
        Single<GuideCenter>.Instance.CheckPoint("EndAni");

        // The head frame is looked up for the floor after mLastLv, which here equals mNextLevel.
        // With no entry the id stays -1 and the player info unit is hidden.
        int playerInfoHeadFrameId =-1;
        if (AmbitHelper.HeadFrameMap(GameInfo.UserInfo.Occupation).ContainsKey(mLastLv + 1))
        {
            playerInfoHeadFrameId=AmbitHelper.HeadFrameMap(GameInfo.UserInfo.Occupation)[mLastLv + 1];
        }

        mPlayerInfoUnit.gameObject.SetActive(playerInfoHeadFrameId>=0);
        mPlayerInfoUnit.SetInfo(string.Empty, (int)GameInfo.UserInfo.Occupation, GameInfo.UserInfo.Level,
            GameInfo.UserInfo.Vip, -1, playerInfoHeadFrameId);
    }

    /// <summary>
    /// Row for the next-floor list: the name gets the BlueColorStr prefix and the value is tagged
    /// [FFFF00].
    /// </summary>
    public void EffectModelConvertor(AttrEffect attrEffect, DotEffectNodeModel effectModel)
    {
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = BlueColorStr + BasicHelper.AttrName(attrEffect);
        effectModel.Value = "[FFFF00]" + BasicHelper.EffectValue(attrEffect, true);
        effectModel.DotColor = Color.white;
    }

    /// <summary>
    /// Same as EffectModelConvertor, but without the color prefix on the name.
    /// </summary>
    public void TotalEffectModelConvertor(AttrEffect attrEffect, DotEffectNodeModel effectModel)
    {
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = BasicHelper.AttrName(attrEffect);
        effectModel.Value = "[FFFF00]" + BasicHelper.EffectValue(attrEffect, true);
        effectModel.DotColor = Color.white;
    }

    /// <summary>
    /// Total-panel row: the name gets the blue prefix and a trailing colon, and the value is left
    /// untagged.
    /// </summary>
    public void EffectModelConvertorColon(AttrEffect attrEffect, DotEffectNodeModel effectModel)
    {
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = BlueColorStr + BasicHelper.AttrName(attrEffect) + ":";
        effectModel.Value = BasicHelper.EffectValue(attrEffect, true);
        effectModel.DotColor = Color.white;
    }

    /// <summary>
    /// Reads the first Coll entry of the skill and splits its d string on spaces. For a d of "A B
    /// C", Effect is "[FFFF00]A", Value is "[FFFF00]B", and C is dropped. An unknown skill id falls
    /// back to a new JDNSkillSub, and a null d gives one empty piece. Index is stored 1-based.
    /// </summary>
    public void SkillEffectModelConvertor(AmbitUnlockedSkill attrEffect, DotEffectNodeModel effectModel, int index)
    {
        var skill = StaticDatar.G.m_NSkill_dic.ContainsKey(attrEffect.SkillId)
            ? StaticDatar.G.m_NSkill_dic[attrEffect.SkillId].Coll[0]
            : new JDNSkillSub();
        var array = skill.d != null ? skill.d.Split(' ') : new[] { string.Empty };
        effectModel.Index = index + 1;
        effectModel.Effect = string.Concat("[FFFF00]", array.Length > 0 ? array[0] : string.Empty);
        effectModel.Value = string.Concat("[FFFF00]", array.Length > 1 ? array[1] : string.Empty);
        effectModel.DotColor = Color.yellow;
    }


    /// <summary>
    /// Same splitting as SkillEffectModelConvertor, but leaves Index unset.
    /// </summary>
    public void TotalSkillEffectModelConvertor(AmbitUnlockedSkill attrEffect, DotEffectNodeModel effectModel)
    {
        var skill = StaticDatar.G.m_NSkill_dic.ContainsKey(attrEffect.SkillId)
            ? StaticDatar.G.m_NSkill_dic[attrEffect.SkillId].Coll[0]
            : new JDNSkillSub();
        var array = skill.d != null ? skill.d.Split(' ') : new[] { string.Empty };
        effectModel.Effect = string.Concat("[FFFF00]", array.Length > 0 ? array[0] : string.Empty);
        effectModel.Value = string.Concat("[FFFF00]", array.Length > 1 ? array[1] : string.Empty);
        effectModel.DotColor = Color.yellow;
    }

    /// <summary>
    /// The whole d string becomes the name, and the value shows the skill's floor. Example: at
    /// level 5, a skill on floor 7 gets DisableColorStr text and a DisableColor dot, while a skill
    /// on floor 5 is yellow.
    /// </summary>
    public void SkillEffectModelConvertorColon(AmbitUnlockedSkill attrEffect, DotEffectNodeModel effectModel, int index)
    {
        int tCurLv = AmbitHelper.AmbitLevel;
        var skill = StaticDatar.G.m_NSkill_dic.ContainsKey(attrEffect.SkillId) ? StaticDatar.G.m_NSkill_dic[attrEffect.SkillId].Coll[0] : new JDNSkillSub();
        var skillName = skill.d;
        effectModel.Index = index + 1;
        string tColorText = attrEffect.Floor <= tCurLv ? "[FFFF00]" : DisableColorStr;
        effectModel.Effect = tColorText + skillName;
        effectModel.Value = "[FFFFFF]" + Localization.Format("AmbitNumFloor", attrEffect.Floor);
        effectModel.DotColor = attrEffect.Floor <= tCurLv ? Color.yellow : DisableColor;
    }

    /// <summary>
    /// Returns false only for skills unlocked exactly on mNextLevel.
    /// </summary>
    bool CurrentSkillFilter(AmbitUnlockedSkill attrEffect, int index)
    {
        return mNextLevel != attrEffect.Floor;
    }


    /// <summary>
    /// Both are set by RefreshView and read later by OnFill and OnBlessing, so they describe the
    /// state at the last refresh.
    /// </summary>
    int mConsumeCount = 0;
    int mTargetBlessing = 0;



    /// <summary>
    /// The rune animation starts at once, before the reply. Request 105000 carries the cookie and
    /// mConsumeCount, and OnBlessing handles the answer.
    /// </summary>
    private void OnFill()
    {
        mRuneAnim.Play();
        NetworkFrame.NetworkArgument tArgument = new NetworkFrame.NetworkArgument();
        tArgument.AddParam("$id", GameInfo.Cookie);
        tArgument.AddParam("num", mConsumeCount.ToString());
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_AMBIT_BLESSING, tArgument, OnBlessing);
    }

    void RequestFight()
    {
        StageId = AmbitHelper.StageId(AmbitHelper.AmbitLevel);
        NetworkFrame.NetworkArgument tArgument = new NetworkFrame.NetworkArgument();
        tArgument.AddParam("$id", GameInfo.Cookie);
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_AMBIT_START, tArgument, FightResponse);
    }

    /// <summary>
    /// Syncs the cached user data first. If the saved StageId is not in the stage table, it returns
    /// without starting a fight. Otherwise it fills FightState with the stage's scene, map and
    /// stars plus the player's own hero, and records the stage id in TreasureCaveState before
    /// starting an AMBIT fight.
    /// </summary>
    void FightResponse(uint id, object msg)
    {
        NetMsg tMsg = msg as NetMsg;
        GameInfo.SyncUserDataAndGetResult(tMsg.cache);
        var dstage = StaticDatar.G.m_stage_dic.ContainsKey(StageId) ? StaticDatar.G.m_stage_dic[StageId] : null;
        if (dstage == null) return;

        Single<FightState>.Instance.Scene = dstage.scene;
        Single<FightState>.Instance.Map = dstage.map;
        Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
        Single<FightState>.Instance.starList = dstage.star;
        Single<TreasureCaveState>.Instance.stage_id = StageId;
        FightCenter.GetSingle().Play(FightType.AMBIT);
    }

    /// <summary>
    /// Stores the new ambit data and blocks input. After 0.6 s both bars spring to mTargetProgress.
    /// When the blessing bar finishes, RefreshView redraws from the new data, re-enabling Fill, and
    /// input is released. The number label starts counting toward mTargetBlessing right away.
    /// </summary>
    void OnBlessing(uint id, object msg)
    {
        AmbitMsg tMsg = msg as AmbitMsg;
        GameInfo.SyncUserDataAndGetResult(tMsg.cache);
        GameInfo.UserInfo.ambit = tMsg.data;

        LockInput();

        Single<TimerMgr>.Instance.Wait(0.6f, delegate
        {
            ProgressBarEffect.Begin(mHammerProgress, mTargetProgress, Spring, PanelMoveType.Spring);
            ProgressBarEffect.Begin(mBlessingProgress, mTargetProgress, Spring, PanelMoveType.Spring, true, delegate
            {
                RefreshView();
                UnlockInput();
            });
        });

        DigitalChangeEffect.Begin(mBlessingProgressLabel, mTargetBlessing, Spring);
    }

    /// <summary>
    /// Called from inside RefreshView, so the rest of the redraw still runs while this plays. After
    /// AnimLength seconds input is released, the success sound plays, the pop-up chain starts and
    /// the break-out particles are hidden.
    /// </summary>
    private void SuccessfuleSequence()
    {
        LockInput();

        mBreakOutAnim.Play();

        SoundMgr.GetSingle().play_se("ui_rushrush", false, 0f, false);


        Single<TimerMgr>.Instance.Wait(AnimLength, delegate
        {
            UnlockInput();
            SoundMgr.GetSingle().play_se("ui_lowsuccess", false, 0f, false);
            AddEffectSequence();
            mBreakOutParticleObj.SetActive(false);
        });
    }

    /// <summary>
    /// Rebuilds mCurEffectList from the new level's buffs with EffectNodeModel's own convertor and
    /// queues one pop-up per buff. Only the last pop-up gets a follow-up that calls RefreshView.
    /// With no buffs, nothing is queued and no refresh follows.
    /// </summary>
    private void AddEffectSequence()
    {
        SoundMgr.GetSingle().play_se("ui_skillup", false, 0f, false);
        mFloorUpAnim.Play();

        AmbitHelper.AmbitBuffAtt(GameInfo.UserInfo.Occupation, AmbitHelper.AmbitLevel).ConvertToList(ref mCurEffectList, EffectNodeModel.EffectModelConvertor, EffectNodeModel.Filter);

        for (int i = 0; i < mCurEffectList.Count; i++)
        {
            Process tProcess = AddAttrPopViewChain(mCurEffectList[i].Effect, mCurEffectList[i].Value);
            if (i == mCurEffectList.Count - 1)
            {
                tProcess.NextProcess = new Process()
                {
                    onStart = delegate(System.Object data)
                    {
                        RefreshView();
                    }
                };
            }
        }
    }

    /// <summary>
    /// Static so that ShowNotification can use it. Example: CurMaxExp 100, blessing 100, LimitLevel
    /// 30, player level 25 gives LevelLimited. With blessing 90 it is Fill instead, whatever the
    /// player's level.
    /// </summary>
    private static PageState GetPageState()
    {
        if (AmbitHelper.MaxLevel == AmbitHelper.AmbitLevel)
        {
            return PageState.TopFloor;
        }
        if (AmbitHelper.CurMaxExp > AmbitHelper.BlessingValue)
        {
            return PageState.Fill;
        }

        if (AmbitHelper.LimitLevel(AmbitHelper.AmbitLevel) > GameInfo.UserInfo.Level)
        {
            return PageState.LevelLimited;
        }

        return PageState.Full;
    }

    /// <summary>
    /// Toggles the total panel, relays out its table, and resets the scroll. It then adds widget
    /// colliders to every row view on each toggle.
    /// </summary>
    private void OnTotalBtn()
    {
        mShowTotalAttr = !mShowTotalAttr;
        mTotalEffectListObject.SetActive(mShowTotalAttr);
        mTotalEffectPoolList.GetComponent<UITable>().Reposition();
        mTotalEffectPoolList.GetComponent<UIScrollView>().ResetPosition();
        for (int i = 0; i < mTotalEffectPoolList.ViewList.Count; i++)
        {
            NGUITools.AddWidgetCollider(mTotalEffectPoolList.ViewList[i].gameObject);
        }
    }

    /// <summary>
    /// The new pop-up is handed to ProcessManager only when the queue is empty. Otherwise it only
    /// waits in the queue behind earlier ones. The process is returned so the caller can chain a
    /// NextProcess onto it.
    /// </summary>
    public Process AddAttrPopViewChain(string effect, string value)
    {
        AttrPopViewProcess tProcess = new AttrPopViewProcess(effect, value, mAttrPopPos);
        if (AttrPopViewQueue.Count == 0)
        {
            Single<ProcessManager>.Instance.Add(tProcess);
        }

        AttrPopViewQueue.Enqueue(tProcess);
        return tProcess;
    }

    /// <summary>
    /// Lifts the global input block and shows any fight value change. It does not re-enable the
    /// Fill button; the next RefreshView does that.
    /// </summary>
    void UnlockInput()
    {
        Single<EventManager>.Instance.SendEvent(EVENTTYPE.INPUT_BLOCK.ToString(), false);
        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// Disables Fill directly on the model and re-initializes the button, then sends the global
    /// input block.
    /// </summary>
    void LockInput()
    {
        mFillBtnModel.IsEnabled = false;
        mFillButton.Initialize(mFillBtnModel);
        Single<EventManager>.Instance.SendEvent(EVENTTYPE.INPUT_BLOCK.ToString(), true);
    }

    /// <summary>
    /// Drives the hammer shader every frame from the bar. A bar at 0.65 sets _Gradual to 0.35, so
    /// it follows the spring animation as it runs.
    /// </summary>
    void Update()
    {
        float tScaleRate = 1 - mHammerProgress.value;
        mHammerEffect.GetComponent<Renderer>().materials[0].SetFloat("_Gradual", tScaleRate);
    }

    /// <summary>
    /// Sets CharacterPage.BackFromSky when this page closes.
    /// </summary>
    public override void CloseView()
    {
        base.CloseView();
        CharacterPage.BackFromSky = true;
    }

    #region testing

    /// <summary>
    /// When true, Awake skips button setup, the tab menu and the top bar, and OnGUI draws the test
    /// buttons.
    /// </summary>
    public bool Testing = false;

    public float TestTargetProgress = 1;

    void SetBreakState()
    {
        mHammerProgress.value = 1;
        mTotalEffectListObject.SetActive(false);
        mBreakLimit.SetActive(true);
        mHammerProgress.gameObject.SetActive(true);
        mHammerEffectParentObj.SetActive(true);

        mHammerEffect.SetActive(true);
    }

    void SetFillState()
    {
        mHammerProgress.value = 0;
        mTotalEffectListObject.SetActive(false);
        mBreakLimit.SetActive(false);

    }

    void BreakOutTest()
    {
        mBreakOutAnim.Play();
    }

    /// <summary>
    /// Plays the fill animation with no request, springing to TestTargetProgress. The label uses
    /// mTargetBlessing from the last refresh.
    /// </summary>
    void FillTest()
    {
        mRuneAnim.Play();

        Single<TimerMgr>.Instance.Wait(0.6f, delegate
        {
            ProgressBarEffect.Begin(mHammerProgress, TestTargetProgress, Spring, PanelMoveType.Spring);
            ProgressBarEffect.Begin(mBlessingProgress, TestTargetProgress, Spring, PanelMoveType.Spring);
        });
        DigitalChangeEffect.Begin(mBlessingProgressLabel, mTargetBlessing, Spring);
    }

    /// <summary>
    /// Draws a 2x2 grid of 100-pixel buttons in the top-left corner, only while Testing is on.
    /// </summary>
    void OnGUI()
    {
        if (!Testing) return;

        if (GUI.Button(new Rect(0, 0, 100, 100), "Break State"))
        {
            SetBreakState();
        }

        if (GUI.Button(new Rect(0, 100, 100, 100), "Break out testing"))
        {
            BreakOutTest();
        }

        if (GUI.Button(new Rect(100, 0, 100, 100), "Fill State"))
        {
            SetFillState();
        }

        if (GUI.Button(new Rect(100, 100, 100, 100), "Fill testing"))
        {
            FillTest();
        }
    }

    #endregion

    /// <summary>
    /// Bound by InitComponents in Awake like the other tagged fields, even though it is declared at
    /// the bottom.
    /// </summary>
    [UIComponent("BreakOutAnim")]
    UIAnimController mBreakOutAnim;

    /// <summary>
    /// Hides the floor-up glow each time the page is enabled.
    /// </summary>
    void OnEnable()
    {
        mFloorUpEffectObj.SetActive(false);
    }

    void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(4);
    }

    /// <summary>
    /// Static badge check that needs no page instance. It is false if the page is not open for the
    /// player. It is true when the state is Full, or when the held items cover the rest of the bar.
    /// Example: 25 points left and 30 points available gives min 25 &gt;= 25, so true. With 0
    /// points left it stays false unless the state is Full.
    /// </summary>
    public static bool ShowNotification()
    {
        var info = GameInfo.PageRightDic.GetElement("AmbitPage");
        if (!BasicHelper.IsOpen(info))
        {
            return false;
        }

        var tPageState = GetPageState();
        int tBlessingExp = AmbitHelper.IncreaseBlessing * (int)GameInfo.GetCount(AmbitHelper.BlessingItemId);
        int tConsumeBlessingExp = Mathf.Min(AmbitHelper.RestBlessingValue, tBlessingExp);

        return tPageState == PageState.Full || (tConsumeBlessingExp >= AmbitHelper.RestBlessingValue && tConsumeBlessingExp > 0);
    }
}
