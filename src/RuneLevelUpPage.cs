/*
 * Runs the rune level-up page: it shows the rune named by the page argument, previews that rune
 * one level higher, lists its main and random attributes, and shows the item and gold cost of the
 * next level. Awake binds the UI fields and creates the child views once; after that, RefreshView
 * rebuilds the whole page from the page argument and from the user's rune data. Picking a rune in
 * the selector, removing it, or getting a level-up reply from the server each rewrites that
 * argument or the rune data, then calls RefreshView again. A rune whose level is above the highest
 * rank-up id in the static table counts as fully levelled, and the page and the selector both
 * handle it apart from the rest.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;

using GameCore;

using BehaviorDesigner.Runtime.Tasks;


public class RuneLevelUpPage : View
{
    [UIComponent("EmptyBg")]
    private GameObject mEmptyBg;
    [UIComponent("EmptyContent")]
    private GameObject mEmptyContentObject;
    [UIComponent("EmptyEquipSlot")]
    private Transform mEmptyEquipSlot;
    [UIComponent("Hint")]
    private GameObject mHintObj;
    [UIComponent("HintLabel")]
    private UILabel mHintLabel;
    [UIComponent("PutOnContent")]
    private GameObject mPutOnContentObject;
    [UIComponent("CurRunePos")]
    private Transform mCurEquipPos;
    /// <summary>
    /// Created in Awake rather than bound from the prefab; RefreshView moves this one view between
    /// the empty slot and the current-rune position, depending on the page state.
    /// </summary>
    private ItemView mCurEquipItemUnit;
    [UIComponent("TargetRunePos")]
    private Transform mTargetEquipPos;
    private ItemView mTargetEquipItemUnit;
    [UIComponent("RemoveBtn")]
    private GameObject mRemoveBtnObject;
    [UIComponent("Attributes")]
    private GameObject mAttributesObj;
    [UIComponent("GridList")]
    private UINodeList mGridList;
    [UIComponent("ConsumItemsGrid")]
    private Transform mConsumeItemsGridTrans;

    [UIComponent("ConsumeItemPos1")]
    private Transform mConsumeItemPos1;
    [UIComponent("ConsumeItemPos2")]
    private Transform mConsumeItemPos2;
    [UIComponent("ConsumeItemPos3")]
    private Transform mConsumeItemPos3;
    [UIComponent("ContentSprite")]
    private SpriteAutoResize mContentMeasure;
    /// <summary>
    /// Filled in Awake in the order 1, 2, 3; the consume item view at index i lives under the
    /// position at the same index.
    /// </summary>
    private List<Transform> mConsumeItemPosList = new List<Transform>();
    private List<ConsumeItemView> mConsumeItemViews = new List<ConsumeItemView>();

    [UIComponent("ResourceCostUnit")]
    private GameObject mResourceCostObject;
    private ResourceCostUnit mResourceCostView;

    [UIComponent("LevelUpButton")]
    private BtnView mEnhanceBtn;
    /// <summary>
    /// Kept across refreshes; RefreshView changes only IsEnabled and then passes the model to
    /// mEnhanceBtn.
    /// </summary>
    private BtnModel mEnhanceBtnModel = new BtnModel();

    [UIComponent("RepeatBg")]
    private RepeatBackground mRepeatBg;

    [UIComponent("GuideBtn")]
    private GameObject mGuideBtnObj;

    [UIComponent("EquipSelectorSmallUnit")]
    private GameObject mEquipSelectorObj;
    private RuneSelector mEquipSelector;

    [UIComponent("MainAttrHeadLabel1")]
    private UILabel mMainAttrHeadLabel1;
    [UIComponent("MainAttrValueLabel1")]
    private UILabel mMainAttrValueLabel1;
    [UIComponent("MainAttrNextLabel1")]
    private UILabel mMainAttrNextLabel1;
    [UIComponent("MainAttrHeadLabel2")]
    private UILabel mMainAttrHeadLabel2;
    [UIComponent("MainAttrValueLabel2")]
    private UILabel mMainAttrValueLabel2;
    [UIComponent("MainAttrNextLabel2")]
    private UILabel mMainAttrNextLabel2;

    /// <summary>
    /// Reused by ConvertToListWithIndex on every refresh, passed by ref, and then handed to
    /// mGridList.
    /// </summary>
    private List<EquipEffectNodeModel> mRandAttrModelList = new List<EquipEffectNodeModel>();

    [UIComponent("Filter")]
    private UIPopupList mFilter;
    [UIComponent("FilterLabel")]
    private UILabel mFilterLabel;
    private static Dictionary<string, int> amv;

    private TabMenu trainMenu;
    private EventDelegate mSelectDelegate;
    /// <summary>
    /// Highest id in the rune rank-up table. A rune counts as fully levelled only when its lv is
    /// strictly greater than this. For example, with ids 1..10 a level 10 rune still ranks up using
    /// entry 10, and only a level 11 rune is at the limit.
    /// </summary>
    private int mMaxLv;
    // 临时数据
    private JDruneRankUp mEquipLvUpInfo;
    /// <summary>
    /// Fixed key of the one scratch entry in TempRuneDataList that holds the "after level-up"
    /// preview; every refresh overwrites it.
    /// </summary>
    private const string mLevelUpTargetEquipKey = "LevelUpTargetRuneKey";
    private RuneData mEquipData;
    /// <summary>
    /// Set in the non-max branch of RefreshView before the random attributes are converted, and
    /// read by RandAttrConvertor. It is true when some still-empty attribute slot has an index no
    /// greater than the current level.
    /// </summary>
    private bool mOpenNewAttr;
	/// <summary>
	/// 0 means no star filter; 1 to 5 keep only that star count. OnPopupSelect sets it and
	/// EquipFilter reads it.
	/// </summary>
	private int mPopupSelectIndex;

    [UIComponent("UI_RuneLevelUpPage_glow")]
    private GameObject mLevelUpEffectObj;
    [UIComponent("UI_RuneLevelUpPage_glow2")]
    private GameObject mLevelUpEffectObj2;

    [UIComponent("LevelUpAnim")]
    private UIAnimController mLevelUpAnim;

    void Awake()
    {
        // Must run first: every [UIComponent] field used below is null until this binds it.
        UIComponentAttribute.InitComponents(this.gameObject, this);
        mEquipSelector = mEquipSelectorObj.AddComponent<RuneSelector>();
        GameObject unit = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, this.Components).gameObject;
        Menubar menubar = unit.GetComponent<Menubar>();

        mSelectDelegate = new EventDelegate(OnEquipSelected);
        // The same delegate goes in both select slots, so picking from either list runs
        // OnEquipSelected. The four methods passed after it shape, filter and sort the selector's
        // node models.
        mEquipSelector.SetInfo(
            string.Empty,
            mSelectDelegate,
            mSelectDelegate,
            SelfEquipConvertor,
            BagEquipConvertor,
            EquipFilter,
            EquipNodeModelCompareMethed);
        mEquipSelector.SetGuideType(6);

        // Current and target rune icons are display-only: they cannot be operated, and their name
        // labels are hidden.
        mCurEquipItemUnit = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), mCurEquipPos, 5, this.Components) as ItemView;
        mCurEquipItemUnit.NameLabel.enabled = true;
        mCurEquipItemUnit.CanOperate = false;
        mCurEquipItemUnit.SetDepth(3);
        mCurEquipItemUnit.NameLabel.gameObject.SetActive(false);

        mTargetEquipItemUnit = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), mTargetEquipPos, 5, this.Components) as ItemView;
        mTargetEquipItemUnit.NameLabel.enabled = true;
        mTargetEquipItemUnit.CanOperate = false;
        mTargetEquipItemUnit.SetDepth(3);
        mTargetEquipItemUnit.NameLabel.gameObject.SetActive(false);

        mResourceCostView = mResourceCostObject.AddComponent<ResourceCostUnit>();

        mConsumeItemPosList.Add(mConsumeItemPos1);
        mConsumeItemPosList.Add(mConsumeItemPos2);
        mConsumeItemPosList.Add(mConsumeItemPos3);
        // One ConsumeItemView per fixed position, so at most three cost items can be shown at
        // once.
        for (int i = 0; i < mConsumeItemPosList.Count; i++)
        {
            ConsumeItemView consumeItem = Single<UIHandler>.Instance.CreateUnit("ConsumeItem", typeof(ConsumeItemView), mConsumeItemPosList[i], 3, this.Components) as ConsumeItemView;
            consumeItem.ItemView.CanOperate = false;
            consumeItem.ItemView.ShowSourcesBtn = true;
            mConsumeItemViews.Add(consumeItem);
        }
        mMaxLv = 0;
        // Scans the whole table for the largest id instead of taking the last entry, so the
        // table's order does not matter.
        for (int i = 0; i < StaticDatar.G.m_runeRankUp_list.Count; i++)
        {
            if (StaticDatar.G.m_runeRankUp_list[i].id > mMaxLv)
            {
                mMaxLv = StaticDatar.G.m_runeRankUp_list[i].id;
            }
        }

        // 添加跟Item无关的公用控件
        Single<UIHandler>.Instance.AddControl("RuneLevelUpPage", "TopBar", 4);
        // The TabMenu arrives through a callback, so trainMenu is null until that callback runs.
        Single<UIHandler>.Instance.AddControl("RuneLevelUpPage", "TabMenu", 0, delegate(GameObject go)
        {
            trainMenu = go.GetComponent<TabMenu>();
            trainMenu.Initalize(RuneHelper.TabModelList);
            trainMenu.Selector.Select(1);
        });

        mEnhanceBtnModel.LabelMsg = Localization.Get("RuneLevelUpBtn");
        mEnhanceBtnModel.EventHandler = new EventDelegate(OnEnhance);

        UIEventListener.Get(mRemoveBtnObject).onClick = OnRemoveEquip;

        // 选择器
        EventDelegate.Add(mFilter.onChange, OnPopupSelect);
        // Both handlers run on each filter change: one updates the star filter and the selector,
        // and the other updates the filter label text.
        EventDelegate.Add(mFilter.onChange, mFilterLabel.SetCurrentSelection);

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;
    }

    /// <summary>
    /// Rebuilds the page in one of three states: no rune chosen, rune at the level limit, or rune
    /// that can level up. The state comes from the first '&amp;'-separated part of the page
    /// argument, which is used as the rune key.
    /// </summary>
    public override void RefreshView()
    {
        PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("RuneLevelUpPage");
        // A null argument gives an empty array, so equipKey stays empty and GetRuneData is asked
        // for the empty key.
        string[] argArray = pageInfo.arg != null ? pageInfo.arg.Split('&') : new string[0];
        string equipKey = string.Empty;
        if (argArray.Length >= 1)
        {
            equipKey = argArray[0];
        }

        mEquipData = GameInfo.UserInfo.GetRuneData(equipKey);

        mEquipSelector.RefreshView();

        // Turned on first, then turned off again in the non-empty branch, so only the "no rune"
        // state keeps the empty background.
        mEmptyBg.SetActive(true);
        if (mEquipData.IsEmpty)
        {
            mEmptyContentObject.SetActive(true);
            mPutOnContentObject.SetActive(false);
            mAttributesObj.SetActive(false);
            mHintObj.SetActive(true);
            mHintLabel.text = Localization.Get("RunePutOnHint");
            ItemModel itemModel = new ItemModel();
            itemModel.SetInfo(mEquipData);
            mCurEquipItemUnit.Initialize(itemModel);
            // Re-parents the shared current-rune view into the empty slot; the level-up branch
            // moves it back to mCurEquipPos.
            mCurEquipItemUnit.transform.parent = mEmptyEquipSlot;
            mCurEquipItemUnit.transform.localPosition = Vector3.zero;
        }
        else
        {
            mEmptyBg.SetActive(false);
            mAttributesObj.SetActive(true);

            if (mEquipData.lv > mMaxLv)
            {
                // 满级
                mEmptyContentObject.SetActive(true);
                mPutOnContentObject.SetActive(false);
                mHintObj.SetActive(true);
                mHintLabel.text = Localization.Get("RuneReachLimitLv");
                ItemModel itemModel = new ItemModel();
                itemModel.SetInfo(mEquipData);
                mCurEquipItemUnit.Initialize(itemModel);
                mCurEquipItemUnit.transform.parent = mEmptyEquipSlot;
                mCurEquipItemUnit.transform.localPosition = Vector3.zero;

                // Pads a copy of the rune's random attributes to four slots with null. Null slots
                // are drawn as locked "unlocks at slot n" rows, and the rune's own list is left
                // unchanged.
                var attrs = new List<List<int>>(mEquipData.attr);
                if (attrs.Count < 4)
                {
                    for (int i = attrs.Count; i < 4; i++)
                    {
                        attrs.Add(null);
                    }
                }
                attrs.ConvertToListWithIndex(ref mRandAttrModelList, RandAttrMaxConvertor);
                mGridList.Initialize(mRandAttrModelList);

                // 主属性
                JDruneList equip = mEquipData.Data;

                if (equip.mainAttr.Count > 0)
                {
                    // Main attribute value is a + r * lv; for example a = 100, r = 20 and lv = 3
                    // gives 160.
                    mMainAttrValueLabel1.text = (equip.mainAttr[0].a + (equip.mainAttr[0].r * mEquipData.lv)).ToString();
                    mMainAttrHeadLabel1.text = BasicHelper.AttrName(GameInfo.UserInfo, equip.mainAttr[0].i, false) + ":";
                }
                mMainAttrValueLabel1.gameObject.SetActive(equip.mainAttr.Count > 0);
                mMainAttrHeadLabel1.gameObject.SetActive(equip.mainAttr.Count > 0);
                // At the level limit there is no next value, so both "→" labels are hidden.
                mMainAttrNextLabel1.gameObject.SetActive(false);

                if (equip.mainAttr.Count > 1)
                {
                    mMainAttrValueLabel2.text = (equip.mainAttr[1].a + (equip.mainAttr[1].r * mEquipData.lv)).ToString();
                    mMainAttrHeadLabel2.text = BasicHelper.AttrName(GameInfo.UserInfo, equip.mainAttr[1].i, false) + ":";
                }
                mMainAttrValueLabel2.gameObject.SetActive(equip.mainAttr.Count > 1);
                mMainAttrHeadLabel2.gameObject.SetActive(equip.mainAttr.Count > 1);
                mMainAttrNextLabel2.gameObject.SetActive(false);
                // Returns before the level-up button is re-initialised, so the max-level state
                // skips that call.
                return;
            }

            else
            {
                mEmptyContentObject.SetActive(false);
                mPutOnContentObject.SetActive(true);
                ItemModel itemModel = new ItemModel();
                ItemModel itemModel2 = new ItemModel();

                itemModel.SetInfo(mEquipData);

                // Creates the scratch preview entry on first use, then copies the current rune
                // into it. CopyFrom runs before lv += 1 on each refresh, so the preview is always
                // exactly one level ahead and never keeps adding levels.
                if (!GameInfo.UserInfo.TempRuneDataList.ContainsKey(mLevelUpTargetEquipKey))
                {
                    GameInfo.UserInfo.TempRuneDataList.Add(mLevelUpTargetEquipKey, new RuneData());
                }
                GameInfo.UserInfo.TempRuneDataList[mLevelUpTargetEquipKey].CopyFrom(mEquipData);
                GameInfo.UserInfo.TempRuneDataList[mLevelUpTargetEquipKey].key = mLevelUpTargetEquipKey;
                RuneData targetMilit = GameInfo.UserInfo.TempRuneDataList[mLevelUpTargetEquipKey];
                targetMilit.lv += 1;
                itemModel2.SetInfo(targetMilit);

                mCurEquipItemUnit.Initialize(itemModel);
                mCurEquipItemUnit.transform.parent = mCurEquipPos;
                mCurEquipItemUnit.transform.localPosition = Vector3.zero;
                mTargetEquipItemUnit.Initialize(itemModel2);

                // 主属性
                JDruneList equip = mEquipData.Data;

                if (equip.mainAttr.Count > 0)
                {
                    mMainAttrValueLabel1.text = (equip.mainAttr[0].a + (equip.mainAttr[0].r * mEquipData.lv)).ToString();
                    mMainAttrHeadLabel1.text = BasicHelper.AttrName(GameInfo.UserInfo, equip.mainAttr[0].i, false) + ":";
                    // Next value uses lv + 1 with the same formula; with a = 100, r = 20 and lv =
                    // 3 it shows "→180".
                    mMainAttrNextLabel1.text = "→" + (equip.mainAttr[0].a + (equip.mainAttr[0].r * (mEquipData.lv + 1))).ToString();
                }
                mMainAttrValueLabel1.gameObject.SetActive(equip.mainAttr.Count > 0);
                mMainAttrHeadLabel1.gameObject.SetActive(equip.mainAttr.Count > 0);
                mMainAttrNextLabel1.gameObject.SetActive(equip.mainAttr.Count > 0);

                if (equip.mainAttr.Count > 1)
                {
                    mMainAttrValueLabel2.text = (equip.mainAttr[1].a + (equip.mainAttr[1].r * mEquipData.lv)).ToString();
                    mMainAttrHeadLabel2.text = BasicHelper.AttrName(GameInfo.UserInfo, equip.mainAttr[1].i, false) + ":";
                    mMainAttrNextLabel2.text = "→" + (equip.mainAttr[1].a + (equip.mainAttr[1].r * (mEquipData.lv + 1))).ToString();
                }
                mMainAttrValueLabel2.gameObject.SetActive(equip.mainAttr.Count > 1);
                mMainAttrHeadLabel2.gameObject.SetActive(equip.mainAttr.Count > 1);
                mMainAttrNextLabel2.gameObject.SetActive(equip.mainAttr.Count > 1);

                var attrs = new List<List<int>>(mEquipData.attr);
                if (attrs.Count < 4)
                {
                    for (int i = attrs.Count; i < 4; i++)
                    {
                        attrs.Add(null);
                    }
                }
                // With lv 2 and two random attributes, slots 2 and 3 are null; slot 2 has 2 >= 2,
                // so a new slot opens at this level.
                mOpenNewAttr = false;
                for (int i = 0; i < attrs.Count; i++)
                {
                    if (attrs[i] == null && mEquipData.lv >= i)
                    {
                        mOpenNewAttr = true;
                    }
                }
                attrs.ConvertToListWithIndex(ref mRandAttrModelList, RandAttrConvertor);
                mGridList.Initialize(mRandAttrModelList);

                // 消耗处理
                mEquipLvUpInfo = StaticDatar.G.m_runeRankUp_dic[mEquipData.lv];
                if (mEquipLvUpInfo != null)
                {
                    List<ConsumeItemModel> consumeModelList = new List<ConsumeItemModel>();
                    List<ResourceCostModel> resourceModelList = new List<ResourceCostModel>();
                    // ConsumItemFilter flags entries whose id is 0 or the gb resource id; gold is
                    // shown on its own below, from gbCost.
                    mEquipLvUpInfo.cost.ConvertToList<RuneRankUpInfo, ConsumeItemModel>(ref consumeModelList, ConsumeItemConvertor, ConsumItemFilter);
                    ResourceCostModel gbResourceModel = new ResourceCostModel();
                    gbResourceModel.HeadMsg = Localization.Get("EquipCostHead");
                    gbResourceModel.Price = mEquipLvUpInfo.gbCost;
                    gbResourceModel.ResourceId = UserData.UserInfoMap["gb"];
                    resourceModelList.Add(gbResourceModel);

                    for (int i = 0; i < mConsumeItemViews.Count; i++)
                    {
                        if (i < consumeModelList.Count)
                        {
                            // Turns the parent position on or off, not just the item view, so
                            // unused slots take no room; the content sprite is then resized to
                            // fit.
                            mConsumeItemViews[i].transform.parent.gameObject.SetActive(true);
                            mConsumeItemViews[i].Initialize(consumeModelList[i]);
                        }
                        else
                        {
                            mConsumeItemViews[i].transform.parent.gameObject.SetActive(false);
                        }
                    }
                    mContentMeasure.Resize();

                    if (resourceModelList.Count > 0)
                    {
                        mResourceCostObject.SetActive(true);
                        mResourceCostView.Initialize(resourceModelList[0]);
                    }
                    else
                    {
                        mResourceCostObject.SetActive(false);
                    }

                    // Levelling up is allowed only if every listed item and the gold are all
                    // enough. With no item costs, gold alone decides.
                    bool isenable = true;
                    for (int i = 0; i < consumeModelList.Count; i++)
                    {
                        isenable = isenable && consumeModelList[i].IsEnough;
                    }
                    if (resourceModelList.Count > 0)
                    {
                        isenable = isenable && resourceModelList[0].IsEnough;
                    }
                    mEnhanceBtnModel.IsEnabled = isenable;
                }
            }
        }

        mEnhanceBtn.Initialize(mEnhanceBtnModel);
    }

    /// <summary>
    /// Fills one random-attribute row for the level-up view. A null slot shows its 1-based unlock
    /// hint, plus an "open" head only on the slot whose index equals the current level. A filled
    /// slot shows its effect text, a MAX tag when it has reached the top value, and a power-up head
    /// only when it is not at max and no new slot is opening.
    /// </summary>
    private void RandAttrConvertor(List<int> data, EquipEffectNodeModel target, int index)
    {
        target.Value = string.Empty;
        target.MaxValue = string.Empty;
        if (data == null)
        {
            target.Effect = Localization.Format("RuneAttrLvUpUnlockHint", index + 1);
            target.MaxHead = mOpenNewAttr && mEquipData.lv == index ? Localization.Get("RuneRandAttrOpen") : string.Empty;
        }
        else
        {
            // Builds the static table key from the attribute's two ints; for example [3, 5] gives
            // 3005.
            int randAttrNumber = data[0] * 1000 + data[1];
            bool isMax = false;
            if (StaticDatar.G.m_runeAttr_dic.ContainsKey(randAttrNumber))
            {
                JDruneAttr randAttr = StaticDatar.G.m_runeAttr_dic[randAttrNumber];
                AttrEffect subR = randAttr.attr[0];
                // Gets the first component back from the table id: floor(3005 * 0.001) = 3. That
                // value picks the top value used in the MAX check.
                AttrEffect MaxAttr = RuneHelper.MaxAttr(Mathf.FloorToInt(randAttr.id * 0.001f));
                // A positive id uses desc as it is; otherwise desc is a format string filled with
                // the attribute name. If the key is missing from the table, Effect is left as it
                // was.
                target.Effect = "[FFFF00]" + ((subR.id > 0) ? subR.desc : string.Format(subR.desc, BasicHelper.AttrName(GameInfo.UserInfo, subR.id, false)));
                isMax = (subR.val == MaxAttr.val) ? true : false;
                if(isMax)
                    target.Effect = target.Effect + " [0090FF](MAX)";
            }
            if (mOpenNewAttr == false)
            {
                if (isMax == false)
                    target.MaxHead = Localization.Get("RuneRandAttrPowerUp");
                else
                    target.MaxHead = string.Empty;
            }
            else
            {
                target.MaxHead = string.Empty;
            }
        }
    }


    /// <summary>
    /// Max-level version of RandAttrConvertor: it shows the same effect text or unlock hint, with
    /// no MAX tag and no head text.
    /// </summary>
    private void RandAttrMaxConvertor(List<int> data, EquipEffectNodeModel target, int index)
    {
        target.Value = string.Empty;
        target.MaxValue = string.Empty;
        target.MaxHead = string.Empty;
        if (data == null)
        {
            target.Effect = Localization.Format("RuneAttrLvUpUnlockHint", index + 1);
        }
        else
        {
            int randAttrNumber = data[0] * 1000 + data[1];
            if (StaticDatar.G.m_runeAttr_dic.ContainsKey(randAttrNumber))
            {
                JDruneAttr randAttr = StaticDatar.G.m_runeAttr_dic[randAttrNumber];
                AttrEffect subR = randAttr.attr[0];
                target.Effect = "[FFFF00]" + ((subR.id > 0) ? subR.desc : string.Format(subR.desc, BasicHelper.AttrName(GameInfo.UserInfo, subR.id, false)));
            }
        }
    }

    /// <summary>
    /// Sends a request only when a real rune is chosen. The button's IsEnabled state decides
    /// whether the click can reach this method.
    /// </summary>
    private void OnEnhance()
    {
        if (mEquipData != null && mEquipData.IsEmpty == false)
        {
            RequestEnhance();
        }
    }

    private void RequestEnhance()
    {
        NetworkFrame.NetworkArgument argument = new NetworkFrame.NetworkArgument();
        argument.AddParam("$id", (string)GameInfo.Cookie);
        argument.AddParam("ekey", mEquipData.key);

        // Finds which equipped rune slot holds this rune; if it is not equipped, -1 is sent.
        int equipPos = -1;
        for (int i = 0; i < GameInfo.UserInfo.RPos.Count; i++)
        {
            if (GameInfo.UserInfo.RPos[i] != null && GameInfo.UserInfo.RPos[i].key == mEquipData.key)
            {
                equipPos = i;
                break;
            }
        }

        argument.AddParam("pos", equipPos.ToString());
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_RUNE_LEVELUP, argument, OnEnhanceResponse);

        // Plays right after the request is sent, without waiting for the server reply.
        mLevelUpAnim.Play();
    }

    /// <summary>
    /// Stores the returned rune, syncs the cached user data, rebuilds the page for the new level,
    /// then shows the fight value change.
    /// </summary>
    private void OnEnhanceResponse(uint id, object msg)
    {
        NetworkFrame.RuneMsg msgObject = msg as NetworkFrame.RuneMsg;
        GameInfo.UserInfo.SetRuneData(msgObject.data);
        GameInfo.SyncUserDataAndShow(msgObject.cache);
        RefreshView();
        FightValueChangeControl.ShowFightValueChange();
    }

    void OnRemoveEquip(GameObject go)
    {
        PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("RuneLevelUpPage");
        // Clears the chosen rune key, so the next RefreshView resolves an empty key and draws the
        // "put on a rune" state when that data is empty.
        pageInfo.arg = string.Empty;
        RefreshView();
    }

    void OnEquipSelected()
    {
        mLevelUpEffectObj.SetActive(false);
        mLevelUpEffectObj2.SetActive(false);

        // The clicked pool node is read from a static "current" field, so this only works while
        // the click event is being handled.
        EquipEnhanceNodeView nodeView = UIPoolListNode.s_current as EquipEnhanceNodeView;
        if (nodeView != null)
        {
            // Clicking a rune that is already at the level limit does nothing, not even playing
            // the sound.
            if (nodeView.Data.RuneData.lv > mMaxLv)
            {
                return;
            }

            SoundMgr.GetSingle().play_se("ui_weaponput");
            PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("RuneLevelUpPage");
            // The selection is kept in the page argument, so the choice survives later refreshes.
            // This is the same value that RefreshView reads back as the rune key.
            pageInfo.arg = nodeView.Data.EquipModel.UID;
            RefreshView();
        }
    }

    /// <summary>
    /// Builds one selector node from the list of self runes. The node is marked selected when its
    /// key matches the rune on display, and its hint turns red at the level limit.
    /// </summary>
    public void SelfEquipConvertor(RuneData data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        target.IsSelected = data.key == (mEquipData != null ? mEquipData.key : string.Empty);
        target.EquipModel.SetInfo(data);
        target.RuneData = data;
        if (data.lv > mMaxLv)
            target.Hint = "[FF1919]" + Localization.Get("RuneReachLimitLv");
        else
            target.Hint = Localization.Get("EquipEnhanceTapHint");
    }

    /// <summary>
    /// Same as SelfEquipConvertor, for bag entries keyed by rune key.
    /// </summary>
    public void BagEquipConvertor(KeyValuePair<string, RuneData> data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        target.IsSelected = data.Key == (mEquipData != null ? mEquipData.key : string.Empty);
        target.EquipModel.SetInfo(data.Value);
        target.RuneData = data.Value;

        if (data.Value.lv > mMaxLv)
            target.Hint = "[FF1919]" + Localization.Get("RuneReachLimitLv");
        else
            target.Hint = Localization.Get("EquipEnhanceTapHint");
    }

    public bool EquipFilter(RuneData data, int index)
    {
        // Returns true for null entries and, when a star filter is set, for runes whose star count
        // differs from it. With filter 0, it returns true only for null entries.
        return data == null || mPopupSelectIndex > 0 && mPopupSelectIndex != data.Data.star;
    }

	void OnPopupSelect()
	{

		// Maps the popup value to a star filter; any value not listed leaves the old filter
		// unchanged.
		string selection = UIPopupList.current.value;

		switch (selection)
		{
		case "FilterAll":
			mPopupSelectIndex = 0;
			break;
		case "1Star":
			mPopupSelectIndex = 1;
			break;
		case "2Star":
			mPopupSelectIndex = 2;
			break;
		case "3Star":
			mPopupSelectIndex = 3;
			break;
		case "4Star":
			mPopupSelectIndex = 4;
			break;
		case "5Star":
			mPopupSelectIndex = 5;
			break;
		}

		mEquipSelector.RefreshView();
	}

    /// <summary>
    /// Sort order: runes at the level limit go last, then type ascending, star descending, quality
    /// descending, and level descending. If either rune has no static Data, they are ordered by id
    /// ascending instead.
    /// </summary>
    private int EquipNodeModelCompareMethed(EquipEnhanceNodeModel rune1, EquipEnhanceNodeModel rune2)
    {
        if (rune1.RuneData.Data != null && rune2.RuneData.Data != null)
        {
            JDruneList set1 = rune1.RuneData.Data;
            JDruneList set2 = rune2.RuneData.Data;

            // 满级的装备放最后
            if (rune1.RuneData.lv > mMaxLv || rune2.RuneData.lv > mMaxLv)
            {
                // This only decides the order when the levels differ; when both runes are past the
                // limit at the same level, the later keys decide.
                if (rune1.RuneData.lv != rune2.RuneData.lv)
                {
                    return rune1.RuneData.lv > mMaxLv ? 1 : -1;
                }
            }
            // 类型
            if (set1.type != set2.type)
            {
                return set1.type - set2.type;
            }

            // 星数
            if (set1.star != set2.star)
            {
                return set2.star - set1.star;
            }

            // 品质
            if (InventoryController.GetQuality(rune1.RuneData.id, rune1.RuneData.key) != InventoryController.GetQuality(rune2.RuneData.id, rune2.RuneData.key))
            {
                return InventoryController.GetQuality(rune2.RuneData.id, rune2.RuneData.key) - InventoryController.GetQuality(rune1.RuneData.id, rune1.RuneData.key);
            }

            // 等级
            RuneData equip1 = rune1.RuneData;
            RuneData equip2 = rune2.RuneData;
            return equip2.lv - equip1.lv;
        }
        else
        {
            return rune1.RuneData.id - rune2.RuneData.id;
        }
    }

    private void ConsumeItemConvertor(RuneRankUpInfo data, ConsumeItemModel target)
    {
        // Turns a rank-up cost entry into a cost model: i is the resource id and a is the amount.
        target.SetInfo(new CostResource { id = data.i, num = data.a });
    }

    private bool ConsumItemFilter(RuneRankUpInfo data)
    {
        if (data.i == 0 || data.i == UserData.UserInfoMap["gb"])
        {
            return true;
        }
        return false;
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(28);
    }

    void OnEnable () {
        // Hides both glow effects whenever the page is shown; OnEquipSelected hides them again
        // when a new rune is picked.
        mLevelUpEffectObj.SetActive(false);
        mLevelUpEffectObj2.SetActive(false);
    }
}
