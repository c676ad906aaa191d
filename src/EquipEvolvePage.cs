/*
 * Drives the equipment evolve screen: the player picks one piece of equipment, sees a preview of
 * what it becomes, chooses any equipment it must consume, pays the listed resources and sends the
 * evolve request. All selection state lives in the page argument string
 * "mainUid&consumeUid&consumeUid…", which the select, remove and response handlers rewrite before
 * calling RefreshView to rebuild the whole screen from it. RefreshView picks one of three layouts
 * (nothing chosen, chosen but not evolvable, evolvable) and also feeds the selector's filter,
 * converters and sort order through mSelectedEquipUidList and mEquipEvolveInfo. After a successful
 * response, events raised elsewhere drive the glow effects, and InputUnlock shows the result page
 * and refreshes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
using System.Linq;

/// <summary>
/// Listeners are added in Awake and removed in OnDestroy, so any new AddListener needs a matching
/// RemoveListener there.
/// </summary>
public class EquipEvolvePage: View
{
    [UIComponent("EquipSelectorPos")]                                                   //装备选择器的位置
    private Transform mEquipEnhancePos;

    [UIComponent("EmptyContent")]                                                       //装备为空时展示的内容，分为一个提示，一个Tips
    private GameObject mEmptyContentObject;

    [UIComponent("EmptyEquipSlot")]                                                     //为空时的装备框
    private Transform mEmptyEquipSlot;

    [UIComponent("Hint")]                                                               //提示用，为空时的装备提示
    private GameObject mHintObj;
    [UIComponent("HintLabel")]
    private UILabel mHintLabel;

    [UIComponent("PutOnContent")]                                                       //装备不为空时展示的内容，分为进化前的一个装备框，箭头，进化后的装备和一个进化按钮
    private GameObject mPutOnContentObject;

    [UIComponent("EffectLabel")]
    private GameObject EffectLabelObj;

    [UIComponent("PercentLabel")]
    private GameObject PercentLabelObj;

    [UIComponent("ValueLabel")]                                                         //成功率
    private UILabel mSuccessfuleRateLabel;

    [UIComponent("LeftContent/UpperLayer/PutOnContent/CurEquipPos", UIComponentAttribute.E_KeyType.Hierarchy, true)]                    //进化之前的装备的fetch
    private Transform mCurEquipPos;
    /// <summary>
    /// Created in Awake under mCurEquipPos; RefreshView reparents it into mEmptyEquipSlot when the
    /// chosen equipment cannot evolve and back under mCurEquipPos when it can.
    /// </summary>
    private ItemView mCurEquipItemUnit;

    [UIComponent("LeftContent/UpperLayer/PutOnContent/CurEquipPos/CurEquipPos", UIComponentAttribute.E_KeyType.Hierarchy, true)]        //进化之前的装备的fetch漂浮位置
    private Transform mFlyTrans;

    [UIComponent("LeftContent/UpperLayer/PutOnContent/CurEquipPos/CurEquipPos/fly_lizi", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mFlyLiziObj;

    [UIComponent("TargetEquipPos")]                                                     //进化目标装备的fetch
    private Transform mTargetEquipPos;
    private ItemView mTargetEquipItemUnit;

    [UIComponent("ResourceUnitOffset")]                                                 
    private Transform mResourceUnitOffset;
    [UIComponent("ResourceCostUnit")]                                                   //进化需要的资源消耗（金币或灵石）
    private GameObject mResourceCostObject;
    private ResourceCostUnit mResourceCostView;

    [UIComponent("Text")]                                                               //用于调整进化之前进化之后的装备居中的模型
    private Transform mLineTrans;

    [UIComponent("EvolveButton")]
    private BtnView mEvolveBtn;
    private BtnModel mEvolveBtnModel = new BtnModel();                                  //进化click之前，进化按钮的展示   

    [UIComponent("ConsumeEquipList")]                                                   //进化消耗装备列表
    private UIPoolList mConsumeEquipPoolList;

    [UIComponent("ConsumeEquipSlot")]                                                   //进化所需要消耗的装备格子
    private GameObject mConsumeEquipSlotObj;
    [UIComponent("Root")]
    private UIGrid mConsumeEquipGrid;

    [UIComponent("RemoveBtn")]
    private GameObject mRemoveBtnOnj;

    //进化所需要消耗的装备列表格子offset（已经选择好的*号，在装备不可以进化的时候隐藏）                 
    [UIComponent("ConsumeEquipListOffset")]
    private GameObject mConsumeEquipListOffsetObj;

    [UIComponent("LeftContent/UpperLayer/UI_EquipEvolvePage_shenzhu", UIComponentAttribute.E_KeyType.Hierarchy, true)]                  //进化需要的消耗装备时候出现的高亮
    private GameObject mEvolveHighlightObj;

    [UIComponent("EvolveAnim")]                                                          //进化过渡特效（普通到蓝色）
    private UIAnimController mEvolveAnim;
    [UIComponent("LightGlow")]                                                           //贴合动画的一拳特效
    private UIAnimController mLightGlow;
    [UIComponent("HeavyGlow")]                                                           //贴合动画的第二拳特效
    private UIAnimController mHeavyGlow;

    [UIComponent("bao_glow")]                                                            //进化完成页下方转动的特效
    private GameObject mConsumeEquipEffectObj;

    [UIComponent("glow_final")]                                                          //进化完成页上方转动的特效
    private GameObject mTargetEffectObj;

    /// <summary>
    /// Key of the shared UserInfo.TempEquipDataList entry that holds the preview of the evolved
    /// equipment; RefreshView creates the entry once and overwrites it on every evolvable refresh.
    /// </summary>
    private string mEvolveTargetEquipKey = "EvolveTargetEquipKey";                       //临时存放装备信息的key，装备模型，局部详情页

    private EquipData mEquipData;                                                        //当前进化的装备
    /// <summary>
    /// Set to null at the start of every RefreshView and assigned only in the evolvable branch, so
    /// IsNoEquipConsume and the select/filter checks treat every other state as "no equipment
    /// cost".
    /// </summary>
    private EvolveCost mEquipEvolveInfo;                                                 //当前进化需要的消耗信息
    /// <summary>
    /// Rebuilt from the page argument on every RefreshView: entries after the first '&amp;' are the
    /// consumed equipment uids; it is also read by the node converters to mark nodes as selected
    /// and joined into "cekey" by OnEvolve.
    /// </summary>
    private List<string> mSelectedEquipUidList = new List<string>();                     //进化消耗选择的装备列表（已经选择的装备uid）
    /// <summary>
    /// Holds the equipment slots first, in slot order, followed by the item costs; it is handed to
    /// mConsumeEquipPoolList each refresh.
    /// </summary>
    private List<ConsumeItemModel> mConsumeModelList = new List<ConsumeItemModel>();     //进化所需要的消耗列表（Equip，Item,G）
    /// <summary>
    /// Records which selector tab the main equipment came from (own equipment or bag); the empty
    /// layout in RefreshView reopens that tab, and the detail callbacks also set it.
    /// </summary>
    private bool mIsSelfSelected = true;          //装备选择

    private EquipSelector mEquipSelector;
    private EventDelegate mSelfSelectDelegate;
    private EventDelegate mBagSelectDelegate;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        // The selector is built at runtime under mEquipEnhancePos and placed at its origin; its
        // callbacks below are the page's filter, converters, comparer and detail handlers.
        Component comp = Single<UIHandler>.Instance.CreateUnit("EquipSelectorUnit", typeof(EquipSelector), mEquipEnhancePos, 1, Components);
        comp.transform.localPosition = Vector3.zero;
        mEquipSelector = comp as EquipSelector;

        mSelfSelectDelegate = new EventDelegate(OnSelfEquipSelected);
        mBagSelectDelegate = new EventDelegate(OnBagEquipSelected);

        //初始化装备选择器
        mEquipSelector.SetInfo(
            string.Empty,
            mSelfSelectDelegate,
            mBagSelectDelegate,
            SelfEquipConvertor,
            BagEquipConvertor,
            EquipFilter,
            EquipNodeModelCompareMethed,
            OnSelfDetails,
            OnBagDetails);
        mEquipSelector.SetGuideType(10);

        //初始化当前选择的装备基本信息（Icon， 属性）
        mCurEquipItemUnit = Single<UIHandler>.Instance.CreateUnit(
            "ItemUnit",
            typeof(ItemView),
            mCurEquipPos,
            12,
            Components) as ItemView;

        // The name label component is enabled but its object hidden, so the unit shows only the
        // icon and attributes; CanOperate false stops the unit reacting to taps.
        mCurEquipItemUnit.NameLabel.enabled = true;
        mCurEquipItemUnit.CanOperate = false;
        mCurEquipItemUnit.NameLabel.gameObject.SetActive(false);

        //初始化进化完成的装备基本信息（Icon， 属性）
        mTargetEquipItemUnit = Single<UIHandler>.Instance.CreateUnit(
            "ItemUnit",
            typeof(ItemView),
            mTargetEquipPos,
            5,
            Components) as ItemView;

        mTargetEquipItemUnit.NameLabel.enabled = true;
        mTargetEquipItemUnit.CanOperate = false;
        mTargetEquipItemUnit.NameLabel.gameObject.SetActive(false);

        //添加金钱消耗区域
        mResourceCostView = mResourceCostObject.AddComponent<ResourceCostUnit>();
     
        // The consume slot object is turned into a ConsumeItemEquipView and then hidden with its
        // collider off, so it never takes taps itself.
        ConsumeItemEquipView itemEquip = mConsumeEquipSlotObj.AddComponent<ConsumeItemEquipView>();
        itemEquip.GetComponent<Collider>().enabled = false;
        mConsumeEquipSlotObj.SetActive(false);
        itemEquip.ConsumeItem.ItemView.ShowSourcesBtn = true;

        //初始化topbar
        Single<UIHandler>.Instance.AddControl("EquipEvolvePage", "TopBar", 4, null);

        // The callback builds the tab list from EquipHelper and marks the Evolve tab as selected
        // once the TabMenu control exists.
        Single<UIHandler>.Instance.AddControl("EquipEvolvePage", "TabMenu", 0, delegate(GameObject go)
        {
            TabMenu tabMenu = go.GetComponent<TabMenu>();
            EquipHelper.InitializeTabModelList();
            tabMenu.Initalize(EquipHelper.TabModelList);
            tabMenu.Selector.Select((int)EnhanceMenuItemType.Evolve);
        });

        mEvolveBtnModel.LabelMsg = Localization.Get("EquipEvolveBtn");
        // Built once here; RefreshView only changes IsEnabled and re-initializes the button with
        // the same model.
        mEvolveBtnModel.EventHandler = new EventDelegate(OnEvolve);

        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);

        UIEventListener.Get(mRemoveBtnOnj).onClick = OnCurEquipRemove;
        // Events raised elsewhere drive the evolve animation: InputLock disables the button, the
        // knock events play the glows, and InputUnlock shows the result and refreshes.
        Single<EventManager>.Instance.AddListener("PlayEvolveAnim", PlayBlacksmith);

        Single<EventManager>.Instance.AddListener("InputLock", InputLock);
        Single<EventManager>.Instance.AddListener("InputUnlock", InputUnlock);
        Single<EventManager>.Instance.AddListener("LightKnock", LightKnock);
        Single<EventManager>.Instance.AddListener("HeavyKnock", HeavyKnock);
        // Carries the uid of a consumed equipment slot to drop from the page argument.
        Single<EventManager>.Instance.AddListener<string>("EquipEvolveConsumeEquipRemove", OnRemoveConsumeEquip);
    }

    /// <summary>
    /// Rebuilds the whole screen from the page argument, so every handler that changes the
    /// selection edits info.arg first and then calls this.
    /// </summary>
    public override void RefreshView()
    {
        base.RefreshView();

        //主场景NPC装备Triangle动态
        MonoSingle<UIScene>.Instance.ShowNpc(10002);

        PageInfo info = Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage");
        string[] valueArray;
        // Example: arg "u1&u5&u9" gives main uid "u1" and selected consume list [u5, u9]; a null
        // or empty arg gives an empty main uid and no selection.
        if (!string.IsNullOrEmpty(info.arg))
        {
            valueArray = info.arg.Split(new char[] { '&' });
        }
        else
        {
            valueArray = new string[] { };
        }

        string selectedEquipUid = string.Empty;

        if (valueArray.Length >= 1)
        {
            selectedEquipUid = valueArray[0];
        }

        mSelectedEquipUidList.Clear();

        for (int i = 1; i < valueArray.Length; i++)
        {
            mSelectedEquipUidList.Add(valueArray[i]);
        }

        //用UID去UserInfo里拿装备信息
        mEquipData = GameInfo.UserInfo.GetEquipData(selectedEquipUid);
        mEquipEvolveInfo = null;

        mEquipSelector.ActiveAllTabs();
        mTargetEffectObj.SetActive(true);

        // Nothing is chosen, for example after a successful evolve clears the argument or after
        // the remove button: reopen the tab the last choice came from, drop any consume selection
        // and show the empty hint layout.
        if (mEquipData.IsEmpty)
        {
            //进化完成之后，装备为空，所以必须删除所有已经选择的list
            //跳到我的装备
            if (mIsSelfSelected)
            {
                mEquipSelector.OnSelfSelect();
            }
            else
            {
                mEquipSelector.OnBagSelect();
            }

            mSelectedEquipUidList.Clear();

            mConsumeEquipListOffsetObj.SetActive(false);

            mEmptyEquipSlot.gameObject.SetActive(true);
            mHintObj.SetActive(true);
            mPutOnContentObject.SetActive(false);
            mEmptyContentObject.SetActive(true);

            mTargetEffectObj.SetActive(false);
               
            mHintLabel.text = Localization.Get("EquipPutOnEvolveEquip");
        }
        else if (!mEquipData.CanEvolve)
        {
            mConsumeEquipListOffsetObj.SetActive(false);
            mSelectedEquipUidList.Clear();

            mEmptyEquipSlot.gameObject.SetActive(true);
            mHintObj.SetActive(true);
            mPutOnContentObject.SetActive(false);

            mHintLabel.text = Localization.Get("EquipCantEvolve");

            ItemModel curEquipModel1 = new ItemModel();
            curEquipModel1.SetInfo(mEquipData, false);

            mCurEquipItemUnit.Initialize(curEquipModel1);
            mCurEquipItemUnit.transform.parent = mEmptyEquipSlot;
            mCurEquipItemUnit.transform.localPosition = Vector3.zero;
            return;
        }
        else
        {
            //进化所需消耗上面的绿色叉叉
            mConsumeEquipListOffsetObj.SetActive(true);

            mHintObj.SetActive(false);
            mPutOnContentObject.SetActive(true);
            mEmptyEquipSlot.gameObject.SetActive(false);
            mEmptyContentObject.SetActive(false);
            ItemModel curEquipModel = new ItemModel();
            ItemModel targetEquipModel = new ItemModel();

            curEquipModel.SetInfo(mEquipData, false);

            // The preview entry is created only on first use and then overwritten each refresh:
            // copied from the current equipment, renamed to the temp key, given the evolve target
            // id, and kept in the same equipped state.
            if (!GameInfo.UserInfo.TempEquipDataList.ContainsKey(mEvolveTargetEquipKey))
            {
                GameInfo.UserInfo.TempEquipDataList.Add(mEvolveTargetEquipKey, new EquipData());
            }

            GameInfo.UserInfo.TempEquipDataList[mEvolveTargetEquipKey].CopyFrom(mEquipData);
            GameInfo.UserInfo.TempEquipDataList[mEvolveTargetEquipKey].key = mEvolveTargetEquipKey;
            GameInfo.UserInfo.TempEquipDataList[mEvolveTargetEquipKey].id = mEquipData.Data.evolve.id;
            GameInfo.UserInfo.TempEquipDataList[mEvolveTargetEquipKey].IsEquiped = mEquipData.IsEquiped;
            // int.MinValue is put at index 0 of the preview's RandAttr, shifting the copied
            // entries by one, before the target model is built from it.
            GameInfo.UserInfo.TempEquipDataList[mEvolveTargetEquipKey].RandAttr.Insert(0, int.MinValue);

            targetEquipModel.SetInfo(GameInfo.UserInfo.TempEquipDataList[mEvolveTargetEquipKey], false);

            mCurEquipItemUnit.Initialize(curEquipModel);
            mCurEquipItemUnit.transform.parent = mCurEquipPos;
            mCurEquipItemUnit.transform.localPosition = Vector3.zero;

            mTargetEquipItemUnit.Initialize(targetEquipModel);

            //刷新可以消耗装备列表
            mEquipEvolveInfo = mEquipData.Data.evolve;
            
            if (mEquipEvolveInfo != null)
            {
                //所有可以提供的消耗
                List<ConsumeItemModel> consumeModelList = new List<ConsumeItemModel>();
                List<ResourceCostModel> goldModelList = new List<ResourceCostModel>();

                // The two filters split the same cost list: ConsumItemFilter returns true for id
                // 0, gb, zb and equipment ids, and GoldItemFilter returns true for everything
                // except gb and zb. So the first list keeps plain items and the second keeps only
                // the gb/zb currency cost, and only its first entry is shown.
                mEquipEvolveInfo.cost.ConvertToList(ref consumeModelList, ConsumeItemConvertor, ConsumItemFilter);
                mEquipEvolveInfo.cost.ConvertToList(ref goldModelList, GoldItemConvertor, GoldItemFilter);

                // Starts true and is ANDed with IsEnough for every item cost and the shown
                // currency cost, so an empty cost list alone never blocks the button.
                bool meetConstCondition = true;

                for (int i = 0; i < consumeModelList.Count; i++)
                {
                    meetConstCondition &= consumeModelList[i].IsEnough;
                }

                mResourceUnitOffset.localPosition = Vector3.zero;

                if (goldModelList.Count > 0)
                {
                    mResourceCostObject.SetActive(true);
                    mResourceCostView.Initialize(goldModelList[0]);
                    meetConstCondition &= goldModelList[0].IsEnough;
                }
                else
                {
                    mResourceCostObject.SetActive(false);
                }

                // A rate below 100 shows the number with its effect and percent labels; exactly
                // 100 replaces the number with the "new attribute" text and hides both labels.
                if (mEquipEvolveInfo.rate != 100)
                {
                    mSuccessfuleRateLabel.text = mEquipEvolveInfo.rate.ToString();
                }
                else
                {
                    mSuccessfuleRateLabel.text = Localization.Get("EquipEvolveNewAttr");
                }

                EffectLabelObj.SetActive(mEquipEvolveInfo.rate != 100);
                PercentLabelObj.SetActive(mEquipEvolveInfo.rate != 100);

                Bounds lbBounds = NGUIMath.CalculateRelativeWidgetBounds(mLineTrans);

                // Shifts the line container left by its own bounds' centre so the before/after
                // equipment pair stays centred whatever the label widths are.
                mLineTrans.localPosition = new Vector3(-lbBounds.center.x, mLineTrans.localPosition.y, mLineTrans.localPosition.z);

                //对mSelectedEquipUidList里的当前进化装备进行筛选，如果是可以进化的消耗装备，则放进已经选择装备的集合里
                List<EquipData> availableEvolveEquipDataList = new List<EquipData>();
                for (int j = 0; j < mSelectedEquipUidList.Count; j++)
                {
                    availableEvolveEquipDataList.Add(GameInfo.UserInfo.GetEquipData(mSelectedEquipUidList[j]));
                }

                // Maps a slot key to the required equipment id; each of the ecost.a slots gets one
                // entry.
                Dictionary<string,int> consumeEquipDict = new Dictionary<string,int>();

                ItemCount consumeInfo = mEquipEvolveInfo.ecost;

                if (GameInfo.GetItemModelType(consumeInfo.i) == ItemModelType.Equip)
				{
                    // Each pass takes the first selected equipment whose id matches and removes
                    // it, so each uid fills at most one slot. Example: a = 3 and one matching
                    // selection "u7" give keys "u7", "1", "2"; the unfilled slots use the
                    // dictionary count as a placeholder key.
                    for (int i = 0; i < consumeInfo.a; i++)
                    {
                        EquipData matchedEquip = availableEvolveEquipDataList.Find(delegate(EquipData equip)
                            {
                                return equip.id == consumeInfo.i;
                            });

                        string equipUid = consumeEquipDict.Count.ToString();
                        if (matchedEquip != null && !string.IsNullOrEmpty(matchedEquip.key))
                        {
                            equipUid = matchedEquip.key;
                        }

                        consumeEquipDict.Add(equipUid, consumeInfo.i);

                        availableEvolveEquipDataList.RemoveAll((EquipData EquipData) =>
                        {
                            return EquipData.key == equipUid;
                        });
                    }
                }

                //装备选择的值转化为ConsumeEquipModel
                consumeEquipDict.ConvertToList(ref mConsumeModelList, ConsumeEquipModelConvertor);

                // With no equipment cost the main equipment's own key is added, so the count check
                // on the button passes and the MoveToHeadNode check below is skipped.
                if (IsNoEquipConsume)
                {
                    mSelectedEquipUidList.Add(mEquipData.key);
                }

                //资源类消耗是装备选择好的外加
                mConsumeModelList.AddRange(consumeModelList);

                // A page coming back with the pop flag keeps the list's scroll position and clears
                // the flag; any other refresh scrolls back to the start.
                if (Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage").pop)
                {
                    mConsumeEquipPoolList.Initialize(mConsumeModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
                    Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage").pop = false;
                }
                else
                {
                    mConsumeEquipPoolList.Initialize(mConsumeModelList, UIPoolList.E_ScrollOption.ResetToZero);
                }
       
                // Three or fewer entries get 115-wide cells and exactly four get 92; with more
                // than four the grid width is left as it was and not repositioned.
                if (mConsumeModelList.Count <= 4)
                {
                    if (mConsumeModelList.Count <= 3)
                    {
                        mConsumeEquipGrid.cellWidth = 115;
                    }
                    else
                    {
                        mConsumeEquipGrid.cellWidth = 92;
                    }

                    mConsumeEquipGrid.Reposition();
                }

                // The button needs an evolvable equipment, every resource cost met, and at least
                // ecost.a uids in the selection list.
                mEvolveBtnModel.IsEnabled = mEquipData.CanEvolve && meetConstCondition && mSelectedEquipUidList.Count >= mEquipEvolveInfo.ecost.a;
                
                // The bag tab is closed whenever evolve cost data is present, leaving only the
                // player's own equipment to pick consumed pieces from.
                mEquipSelector.CloseBagTab();
            }
        }

        mEquipSelector.RefreshView();

        // Only true for evolvable equipment that needs consumed equipment while none is chosen, so
        // the selector scrolls to its first node to prompt a choice.
        if (!IsNoEquipConsume && mSelectedEquipUidList.Count == 0)
        {
            mEquipSelector.MoveToHeadNode();
        }

        mEvolveBtn.Initialize(mEvolveBtnModel);

        EquipHelper.SetupEquipEnhanceScene(0);
    }

    /// <summary>
    /// True whenever there is no evolve cost data (the empty and non-evolvable layouts) or the cost
    /// asks for zero pieces of equipment.
    /// </summary>
    private bool IsNoEquipConsume
    {
        get
        {
            return mEquipEvolveInfo == null ? true : mEquipEvolveInfo.ecost.a == 0;
        }
    }

    //装备类型的消耗（Key为Uid）
    private void ConsumeEquipModelConvertor(KeyValuePair<string, int> data, ConsumeItemModel target)
    {
        // Placeholder slot keys and real uids are both looked up; slots whose lookup is empty are
        // grayed and lose the advanced flag.
        EquipData equip = GameInfo.UserInfo.GetEquipData(data.Key);

        target.Initialize(data.Value, data.Key);
        target.IsGray = equip.IsEmpty;

        if (equip.IsEmpty)
        {
            target.IsAdv = false;
        }
    }
            
    //进化按钮单击事件
    private void OnEvolve()
    {
        // Nothing is sent while no equipment is chosen, even if the button is tapped.
        if (mEquipData == null || mEquipData.IsEmpty)
        {
            return;
        }

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("ekey", mEquipData.key);
        arg.AddParam("equiped", GameInfo.UserInfo.IsEquiped(mEquipData.key) ? "1" : "0");

        // Joins the selected uids with commas, e.g. [u5, u9] gives "u5,u9"; it is sent as "cekey"
        // only when the evolve cost includes equipment.
        string cekey = string.Empty;
         
        for (int i = 0; i < mSelectedEquipUidList.Count; i++)
        {
            cekey += mSelectedEquipUidList[i];
            if (i != mSelectedEquipUidList.Count - 1)
            {
                cekey += ",";
            }
        }
        if (!IsNoEquipConsume)
        {
            arg.AddParam("cekey", cekey);
        }

        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_EQUIP_EVOLVE, arg, OnEvolveResponse);
    }

    /// <summary>
    /// Success is read as "data returned with a different id than before". Otherwise the failure
    /// popup is shown and the page argument is left unchanged.
    /// </summary>
    private void OnEvolveResponse(uint id, object msg)
    {
        EquipMsg evolveMsg = msg as EquipMsg;

        // The server cache is synced before the equipment is compared, whichever way the result
        // goes.
        GameInfo.SyncUserDataAndShow(evolveMsg.cache);

        if (evolveMsg.data != null && evolveMsg.data.id != mEquipData.id)
        {
            mEquipData.CopyFrom(evolveMsg.data);
        }
        else
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get("EquipEvolveFail"));

            return;
        }

        mEvolveAnim.Play();

        // The icon moves under the fly transform for the animation; InputUnlock moves it back
        // under its own unit.
        mCurEquipItemUnit.IconTexture.transform.parent = mFlyTrans;
        PageInfo info = Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage");
        // Clearing the argument makes the next RefreshView fall into the empty layout, so the
        // consumed selection is not reused.
        info.arg = string.Empty;
    }

    //资源类
    private void ConsumeItemConvertor(ItemCount data, ConsumeItemModel target)
    {
        // Item costs become resource slots of id and count; UseToggle false keeps them from being
        // toggled like equipment slots.
        target.SetInfo(new CostResource { id = data.i, num = data.a });

        target.UseToggle = false;
    }

    private bool ConsumItemFilter(ItemCount data)
    {
        if (data.i == 0 || data.i == UserData.UserInfoMap["gb"] || data.i == UserData.UserInfoMap["zb"])
        {
            return true;
        }

        if (GameInfo.GetItemModelType(data.i) == ItemModelType.Equip)
        {
            return true;
        }

        return false;
    }

    private void GoldItemConvertor(ItemCount data, ResourceCostModel target)
    {
        target.HeadMsg = Localization.Get("EquipCostHead");
        target.Price = data.a;
        target.ResourceId = data.i;
    }

    private bool GoldItemFilter(ItemCount data)
    {
        if (data.i != UserData.UserInfoMap["gb"] && data.i != UserData.UserInfoMap["zb"])
        {
            return true;
        }

        return false;
    }

    private void OnSelfEquipSelected()
    {
        OnEquipSelected(true);
    }
    private void OnBagEquipSelected()
    {
        OnEquipSelected(false);
    }

    /// <summary>
    /// Reads the tapped node from UIPoolListNode.s_current and ignores nodes whose equipment cannot
    /// evolve.
    /// </summary>
    private void OnEquipSelected(bool self)
    {
        EquipEnhanceNodeView view = UIPoolListNode.s_current as EquipEnhanceNodeView;

        if (view != null)
        {
            if (!view.Data.EquipData.CanEvolve)
            {
                return;
            }

            PageInfo info = Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage");

            // While an evolvable main equipment needs consumed equipment, a tap toggles that node
            // in the consume selection; a new uid is appended only while fewer than ecost.a are
            // chosen, so extra taps at the limit do nothing.
            if (mEquipData != null && !mEquipData.IsEmpty && mEquipEvolveInfo != null && !IsNoEquipConsume)
            {
                if (!mSelectedEquipUidList.Contains(view.Data.EquipData.key))
                {
                    if (mSelectedEquipUidList.Count < mEquipEvolveInfo.ecost.a)
                    {
                        info.arg = info.arg + "&" + view.Data.EquipModel.UID;

                        SoundMgr.GetSingle().play_se("ui_weaponput");
                    }
                }
                else
                {
                    info.arg = RemoveArgUid(info.arg, view.Data.EquipData.key);

                    SoundMgr.GetSingle().play_se("ui_weaponput");
                }
            }
            else
            {
                info.arg = view.Data.EquipModel.UID;
                mIsSelfSelected = self;

                SoundMgr.GetSingle().play_se("ui_weaponput");
            }

            RefreshView();
        }
    }

    //装备筛选，正在进化的装备以及已经装备上去的装备以及跟进化消耗的装备不符合的装备均无法被筛选到
    public bool EquipFilter(EquipData data, int index)
    {
        if (mEquipData != null && !mEquipData.IsEmpty && mEquipEvolveInfo != null && !IsNoEquipConsume)
        {
            if (data == null)
            {
                return true;
            }
            else
            {
                return mEquipEvolveInfo.ecost.i != data.id || data.key == mEquipData.key || GameInfo.UserInfo.IsEquiped(data.key);
            }
        }
        else
        {
            return data == null;
        }
    }

    //额外排序方式： 可进化空白在前，然后则是等级之内的排序
    private int EquipNodeModelCompareMethed(EquipEnhanceNodeModel equipModel1, EquipEnhanceNodeModel equipModel2)
    {
        if (equipModel1.EquipData.CanEvolve != equipModel2.EquipData.CanEvolve)
        {
            return equipModel1.EquipData.CanEvolve ? -1 : 1;
        }

        if (equipModel2.EquipModel.Quality != equipModel1.EquipModel.Quality)
        {
            return equipModel2.EquipModel.Quality - equipModel1.EquipModel.Quality;
        }
        else if (equipModel1.EquipData.lv != equipModel2.EquipData.lv)
        {
            return equipModel2.EquipData.lv - equipModel1.EquipData.lv;
        }
        else if (EquipHelper.EquipLevel(equipModel2.EquipData) != EquipHelper.EquipLevel(equipModel1.EquipData))
        {
            return EquipHelper.EquipLevel(equipModel2.EquipData) - EquipHelper.EquipLevel(equipModel1.EquipData);
        }
        else
        {
            JDequipList data1 = equipModel1.EquipData.Data;
            JDequipList data2 = equipModel2.EquipData.Data;

            if (data1.type != data2.type)
            {
                return data1.type - data2.type;
            }
            else if (data1.type == (int)EquipType.WEAPON && data1.weaponT != data2.weaponT)
            {
                return data1.weaponT - data2.weaponT;
            }
            else if (data1.type == (int)EquipType.ARMOR && data1.armorL != data2.armorL)
            {
                return data1.armorL - data2.armorL;
            }
            else if (data1.id != data2.id)
            {
                return data2.id - data1.id;
            }
        }

        return 0;
    }

    /// <summary>
    /// Marks a node selected when its key is in the consume selection and sets its hint to "can't
    /// evolve" or "tap" from CanEvolve; BagEquipConvertor does the same for dictionary entries.
    /// </summary>
    public void SelfEquipConvertor(EquipData data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        target.IsSelected = mSelectedEquipUidList.Contains(data.key);
        target.EquipModel.SetInfo(data, false);
        target.EquipData = data;
        target.Hint = !data.CanEvolve ? Localization.Get("EquipCantEvolve") : Localization.Get("EquipEnhanceTapHint");
    }

    //装备转换方式，已经选择过的装备则会置为已经选择，然后会给出EquipEnhanceNodeModel作为奇Node展示作用
    public void BagEquipConvertor(KeyValuePair<string, EquipData> data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        target.IsSelected = mSelectedEquipUidList.Contains(data.Value.key);
        target.EquipModel.SetInfo(data.Value, false);
        target.EquipData = data.Value;
        target.Hint = !data.Value.CanEvolve ? Localization.Get("EquipCantEvolve") : Localization.Get("EquipEnhanceTapHint");
    }

#region Animation
    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("PlayEvolveAnim", PlayBlacksmith);
        Single<EventManager>.Instance.RemoveListener("InputLock", InputLock);
        Single<EventManager>.Instance.RemoveListener("InputUnlock", InputUnlock);
        Single<EventManager>.Instance.RemoveListener("LightKnock", LightKnock);
        Single<EventManager>.Instance.RemoveListener("HeavyKnock", HeavyKnock);
        Single<EventManager>.Instance.RemoveListener<string>("EquipEvolveConsumeEquipRemove", OnRemoveConsumeEquip);
    }

    private void PlayBlacksmith()
    {
        MonoSingle<UIScene>.Instance.PlayBlacksmithNormalAnim();
    }

    private void InputLock()
    {
        mEvolveBtnModel.IsEnabled = false;
        mEvolveBtn.Initialize(mEvolveBtnModel);
    }

    /// <summary>
    /// Ignored if another page is on top by then; otherwise it drops the info page from the stack
    /// and opens the result page for the evolved equipment.
    /// </summary>
    private void InputUnlock()
    {
        if (Single<UIHandler>.Instance.CurrentPageName != "EquipEvolvePage")
        {
            return;
        }

        Single<UIHandler>.Instance.RemovePageInStack("EquipInfoPage");
        Single<UIHandler>.Instance.ShowPage(
            "GetPage&" + Localization.Get("EquipEvolveSuccessful") + "&ShenZhu",
            delegate(GameObject go)
            {
                go.GetComponent<GetPage>().SetInfo(
                    new List<ItemModel> { new ItemModel(mEquipData.id, mEquipData.key) });
            });

        // Returns the icon to its unit before RefreshView rebuilds the empty layout, because the
        // response handler moved it under the fly transform.
        mCurEquipItemUnit.IconTexture.transform.parent = mCurEquipItemUnit.transform;

        RefreshView();

        FightValueChangeControl.ShowFightValueChange();
    }

    private void LightKnock()
    {
        mLightGlow.Play();
    }

    private void HeavyKnock()
    {
        mHeavyGlow.Play();
    }

    private void OnRemoveConsumeEquip(string uid)
    {
        PageInfo info = Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage");

        info.arg = RemoveArgUid(info.arg, uid);

        RefreshView();

        SoundMgr.GetSingle().play_se("ui_weaponput");

    }

    /// <summary>
    /// Drops every later part equal to uid but always keeps the first part (the main uid); for
    /// example "m&amp;a&amp;b&amp;a" without "a" gives "m&amp;b", and a null or empty arg is
    /// returned as is.
    /// </summary>
    private static string RemoveArgUid(string arg, string uid)
    {
        if (string.IsNullOrEmpty(arg))
        {
            return arg;
        }

        string[] parts = arg.Split('&');
        string result = parts[0];
        for (int i = 1; i < parts.Length; i++)
        {
            if (parts[i] != uid)
            {
                result += "&" + parts[i];
            }
        }

        return result;
    }

    /// <summary>
    /// Clearing the whole argument removes the main equipment and all consumed picks, so
    /// RefreshView shows the empty layout.
    /// </summary>
    private void OnCurEquipRemove(GameObject go)
    {
        PageInfo info = Single<UIHandler>.Instance.GetPageInfo("EquipEvolvePage");

        info.arg = string.Empty;
        RefreshView();

        SoundMgr.GetSingle().play_se("ui_weaponput");
    }

    private void OnEnable()
    {
        //高亮置为false（一键高亮是全局表现形式，所以只能在每次进入此页面时置为false.
        mEvolveHighlightObj.SetActive(false);
        // Also hides the finish and particle effects so a new visit starts without leftovers from
        // the last animation.
        mConsumeEquipEffectObj.SetActive(false);
        mFlyLiziObj.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Opens the tapped item's details; the callback records that the choice came from the bag tab,
    /// and OnSelfDetails records the own-equipment tab the same way.
    /// </summary>
    private void OnBagDetails()
    {
        ItemView view = UIPoolListNode.s_current as ItemView;

        if (view != null)
        {
            view.SelfClickWithCallback(delegate(GameObject go)
            {
                mIsSelfSelected = false;
            });
        }
    }

    private void OnSelfDetails()
    {
        ItemView view = UIPoolListNode.s_current as ItemView;

        if (view != null)
        {
            view.SelfClickWithCallback(delegate(GameObject go)
            {
                mIsSelfSelected = true;
            });
        }
    }
}
