/*
 * Runs a page where the player cycles through element entries and spends an item to raise the
 * selected element's level. Awake binds the attributed child components, builds two consume-item
 * slots, wires the buttons and subscribes to AttrProgressEnd. RefreshView rebuilds the progress
 * list, the total-effect list and the element table, then redraws the current entry through
 * SwitchElement. The shared mElementIndex selects that entry and is moved with wraparound by
 * OnPrevious and OnNext. OnUse sends a fill request, and OnSyncData applies the reply, replays the
 * glow and refreshes. The static ShowNotification reports whether any element can be filled now.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using ResourceLoad;

/// <summary>
/// 属性界面
/// </summary>
public class ElementPage : View
{
    [UIComponent("IntoStar", UIComponentAttribute.E_KeyType.Name, true)]
    public UIAnimController IntoStarAnim;

    [UIComponent("ElementProgressNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mElementProgressNodeObject;

    /// <summary>
    /// EffectNode component added at runtime in Awake onto mElementProgressNodeObject, whose object
    /// is then deactivated.
    /// </summary>
    private EffectNode mElementProgressNode;

    [UIComponent("ScrollView", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mAttrPoolList;

    [UIComponent("RepeatBg", UIComponentAttribute.E_KeyType.Name, true)]
    private RepeatBackground mRepeatBg;

    [UIComponent("ConsumeItem1", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mConsumeItemPos1;

    /// <summary>
    /// Consume view instantiated under mConsumeItemPos1; it shows the next level's item cost, and
    /// its Data.IsEnough gates the use button.
    /// </summary>
    private ConsumeItemView mConsumeItem;

    [UIComponent("ConsumeItem2", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mConsumeItemPos2;

    /// <summary>
    /// Second consume view under mConsumeItemPos2; it is created inactive with its collider off,
    /// SwitchElement keeps it hidden, and its toggle change re-runs SwitchElement.
    /// </summary>
    private ConsumeItemView mCriticalItem;

    [UIComponent("UseButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mUseButton;

    private BtnModel mUseBtnModel;

    [UIComponent("SelectedElementLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mSelectedElementLabel;

    [UIComponent("UseDescLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mUseDescLabel;

    [UIComponent("LeftBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mLeftBtn;

    [UIComponent("RightBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mRightBtn;

    [UIComponent("Gem_Red_01", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mRedObj;

    [UIComponent("Gem_Yellow_01", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mYellowObj;

    [UIComponent("Gem_Blue_01", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mBlueObj;

    [UIComponent("Gem_Green_01", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mGreenObj;

    [UIComponent("UI_ElementPage_glow-green", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mGreenElementGlowEffectObj;

    [UIComponent("UI_ElementPage_glow-Yellow", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mYellowElementGlowEffectObj;

    [UIComponent("UI_ElementPage_glow-blue", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mBlueElementGlowEffectObj;

    [UIComponent("UI_ElementPage_glow", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mRedElementGlowEffectObj;

    [UIComponent("RightNotification", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mRightNotification;

    [UIComponent("LeftNotification", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLeftNotification;

    [UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mGuideBtnObj;

    [UIComponent("ShowEffectButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mShowEffectButton;
        private BtnModel mShowEffectButtonModel = new BtnModel();

    [UIComponent("TotalEffectList", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mTotalEffectListObj;

    [UIComponent("TotalEffectListPanel", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mTotalEffectPoolList;

    [UIComponent("TotalEffectNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mTotalEffectNodeObj;

    [UIComponent("InputMask", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mMask;

    [UIComponent("NextLvAddLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mNextLvAddLabel;

    /// <summary>
    /// Keyed by element eid 1 to 4 (red, yellow, blue, green gems); SwitchElement activates only
    /// the entry whose key equals the selected eid.
    /// </summary>
    private Dictionary<int, GameObject> mModelMap = new Dictionary<int, GameObject>();
    /// <summary>
    /// Same eid keys as mModelMap; OnSyncData turns an entry off and on again to replay its glow,
    /// and OnEnable hides every entry.
    /// </summary>
    private Dictionary<int, GameObject> mElementGlowObjMap = new Dictionary<int, GameObject>();

    private CostResource mConsumeResource = new CostResource();
    /// <summary>
    /// Position shared by mElementTable and ElementHelper.ElementNextProgressList; OnPrevious and
    /// OnNext keep it in [0, count), and it survives RefreshView calls.
    /// </summary>
    private int mElementIndex = 0;
    /// <summary>
    /// Rebuilt from ElementHelper.ElementPowerList in RefreshView and again after a fill reply, so
    /// it reflects the latest levels.
    /// </summary>
    private List<JDNElement> mElementTable;

    private CostResource mCriticalResource = new CostResource();
    /// <summary>
    /// Its Count is the entry count used for every wraparound calculation on this page.
    /// </summary>
    private List<EffectNodeModel> mElementProgressList = new List<EffectNodeModel>();
    //总属性效果
    private List<DotEffectNodeModel> mEffectList = new List<DotEffectNodeModel>();
    /// <summary>
    /// Colors for lit versus greyed rows in EffectConverter: the effect text uses the Effect pair,
    /// and the value text and dot use the Value pair.
    /// </summary>
    private Color mEffectEnableColor = Color.green;
    private Color mEffectDisableColor = Color.gray;
    private Color mValueEnableColor = Color.yellow;
    private Color mValueDisableColor = Utility.GetColorFrom255(92, 122, 132);

    private int mFillCount;
    public float GlowLength;
    public float OpLength;
    /// <summary>
    /// While true, SwitchElement recomputes the use button state; OnSyncData sets it back to true
    /// after its own button update.
    /// </summary>
    private bool mSynBtn =  true;

    /// <summary>
    /// Flipped by OnShowEffect; RefreshView applies it to mTotalEffectListObj.
    /// </summary>
    private bool mShowEffectList = false;

    private void Awake()
    {
        // Must run before anything else here, because every [UIComponent] field below is filled by
        // child name in this call.
        UIComponentAttribute.InitComponents(gameObject, this);

        UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), transform, (int)EDepthType.UI, Components);

        mElementProgressNode = mElementProgressNodeObject.AddComponent<EffectNode>();
        mElementProgressNode.gameObject.SetActive(false);

        // Keys must match JDNElement.eid values, because lookups use element.eid directly.
        mModelMap.Add(1, mRedObj);
        mModelMap.Add(2, mYellowObj);
        mModelMap.Add(3, mBlueObj);
        mModelMap.Add(4, mGreenObj);

        mElementGlowObjMap.Add(1, mRedElementGlowEffectObj);
        mElementGlowObjMap.Add(2, mYellowElementGlowEffectObj);
        mElementGlowObjMap.Add(3, mBlueElementGlowEffectObj);
        mElementGlowObjMap.Add(4, mGreenElementGlowEffectObj);

        // The consume unit is parented and reset to zero position and unit scale so it sits
        // exactly on its anchor transform.
        GameObject itemObj1 = UIHandler.Instance.GetUnitInstance("ConsumeItem");
        itemObj1.transform.parent = mConsumeItemPos1;
        itemObj1.transform.localPosition = Vector3.zero;
        itemObj1.transform.localScale = Vector3.one;
			
        mConsumeItem = itemObj1.GetComponent<ConsumeItemView>();
        mConsumeItem.ItemView.CanOperate = false;
        mConsumeItem.ItemView.ShowSourcesBtn = true;
        mConsumeItem.SetDepth(2);

        GameObject itemObj2 = UIHandler.Instance.GetUnitInstance("ConsumeItem");
        itemObj2.transform.parent = mConsumeItemPos2;
        itemObj2.transform.localPosition = Vector3.zero;
        itemObj2.transform.localScale = Vector3.one;

        mCriticalItem = itemObj2.GetComponent<ConsumeItemView>();
        mCriticalItem.ItemView.CanOperate = false;
        mCriticalItem.SetDepth(2);
        // The critical item ignores clicks, and the whole object starts hidden.
        mCriticalItem.ItemView.GetComponent<Collider>().enabled = false;
        itemObj2.SetActive(false);
        EventDelegate.Add(mCriticalItem.Toggle.onChange, OnToggle);

        mUseBtnModel = new BtnModel();            
        mUseBtnModel.LabelMsg = Localization.Get("ElementFill");
        mUseBtnModel.EventHandler = new EventDelegate(OnUse);
        mUseButton.Initialize(mUseBtnModel);

        mShowEffectButtonModel.LabelMsg = Localization.Get("ElementComboTitle");
        mShowEffectButtonModel.EventHandler = new EventDelegate(OnShowEffect);
        mShowEffectButton.Initialize(mShowEffectButtonModel);

        mTotalEffectNodeObj.AddComponent<DotEffectNode>();
        mTotalEffectNodeObj.SetActive(false);

        // Clicking the input mask toggles the total-effect list the same way the show-effect
        // button does.
        UIEventListener.Get(mMask).onClick = OnShowEffectGo;

        EventDelegate.Set(mLeftBtn.onClick, OnPrevious);
        EventDelegate.Set(mRightBtn.onClick, OnNext);

        // Once the TabMenu control is created, it is filled from TrainMenuHelper and pre-selects
        // the Element tab.
        UIHandler.Instance.AddControl("ElementPage", "TabMenu", (int)EDepthType.CTRL, (GameObject go) =>
        {
            var menu = go.GetComponent<TabMenu>();
            menu.Initalize(TrainMenuHelper.TabModelList);
            menu.Selector.Select((int)TrainMenuItemType.Element);
        });
        UIHandler.Instance.AddControl("ElementPage", "TopBar", (int)EDepthType.TOP, null);

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;

        // The matching RemoveListener call is in OnDestroy.
        EventManager.Instance.AddListener("AttrProgressEnd", AttrProgressEnd);
    }

    public override void RefreshView()
    {
        base.RefreshView();

        mRepeatBg.DoReposition();

        #region 属性升级进度条界面
        // Each model is stamped with its list position so the pooled node knows its index.
        mElementProgressList = ElementHelper.AttrProgressModel(GameInfo.UserInfo.Occupation);
        for (int i = 0; i < mElementProgressList.Count; ++i)
        {
            mElementProgressList[i].Index = i;
        }
        mAttrPoolList.Initialize(mElementProgressList, UIPoolList.E_ScrollOption.ResetToZero);
        #endregion

        #region 所有属性效果面板
        // Builds mEffectList from the element attribute table via ConvertToList, passing
        // EffectConverter to fill rows and EffectFilter, which compares each row's zhiye with the
        // player's occupation.
        StaticDatar.G.m_NEleAttr_list.ConvertToList(ref mEffectList, EffectConverter, EffectFilter);
        mTotalEffectPoolList.Initialize(mEffectList, UIPoolList.E_ScrollOption.ResetToZero);
        #endregion

        #region 显示属性升级价格
        // The table must be rebuilt before SwitchElement, which indexes it with mElementIndex.
        mElementTable = ElementHelper.ElementPowerList(GameInfo.UserInfo.Occupation);
        SwitchElement(mElementIndex);
        #endregion

        mTotalEffectListObj.SetActive(mShowEffectList);
    }

    private void EffectConverter(JDNEleAttr data, DotEffectNodeModel target)
    {
        // A row is lit when ElementHelper.MinLevel is at least the row's elv; for example MinLevel
        // 5 lights a row with elv 3 but greys one with elv 8.
        if (ElementHelper.MinLevel >= data.elv)
        {
            target.Effect = BasicHelper.HexCode(mEffectEnableColor) + Localization.Format("ElementReachLv", data.elv);

            // Value starts with a hex color code, and each attribute description is appended with
            // a trailing space.
            target.Value = BasicHelper.HexCode(mValueEnableColor);
            for (int i = 0; i < data.attr.Count; ++i)
            {
                target.Value = target.Value + data.attr[i].desc + " ";
            }

            target.DotColor = mValueEnableColor;
        }
        else
        {
            target.Effect = BasicHelper.HexCode(mEffectDisableColor) + Localization.Format("ElementReachLv", data.elv);

            target.Value = BasicHelper.HexCode(mValueDisableColor);
            for (int i = 0; i < data.attr.Count; ++i)
            {
                target.Value = target.Value + data.attr[i].desc + " ";
            }

            target.DotColor = mValueDisableColor;
        }
    }

    private bool EffectFilter(JDNEleAttr data)
    {
        return data.zhiye != (int)GameInfo.UserInfo.Occupation;
    }

    #region 切换属性
    /// <summary>
    /// Redraws the selected entry from mElementTable and ElementNextProgressList at mElementIndex,
    /// then lights the side badges. The early return on an empty progress list also keeps the
    /// modulo below from dividing by zero.
    /// </summary>
    private void SwitchElement(int elementIndex)
    {
        int count = mElementProgressList.Count;
        if (count == 0)
            return;
        JDNElement element = mElementTable[mElementIndex];
        mFillCount = 1;
        JDNElement nextElement = ElementHelper.ElementNextProgressList[mElementIndex];
        int showLv = nextElement.elv;

        // Only the first entry of the attribute difference between the next level and the current
        // one is shown.
        List<AttrEffect> diffEffect = BasicHelper.DiffEffects(nextElement.attr, element.attr);
        string diffEffectDesc = string.Empty;
        string value = BasicHelper.EffectValue(diffEffect[0]);
        // A value string of exactly "0" gets an explicit "+" between name and value; any other
        // value is appended as returned.
        if (value == "0")
        {
            diffEffectDesc = BasicHelper.AttrName(diffEffect[0]) + "+" + value;
        }
        else
        {
            diffEffectDesc = BasicHelper.AttrName(diffEffect[0]) + value;
        }

        ConsumeItemModel consumeModel = new ConsumeItemModel(nextElement.sub);
        string desc = string.Empty;
        // Priority: max level first, then a level requirement for the next entry, otherwise the
        // use description with the next level's elv.
        if (ElementHelper.ElementReachMax(element.id))
        {
            desc = Localization.Get("ElementReachMaxLv");
        }
        else if (ElementHelper.ElementLevelLimit(nextElement.id) > 0)
        {
            desc = Localization.Format("ElementLevelLimit", ElementHelper.ElementLevelLimit(nextElement.id));
        }
        else
        {
            desc = string.Format(Localization.Get("ElementPowerUseDesc"), showLv.ToString());
        }

        mUseDescLabel.text = desc;

        // When ShowHint holds, the next-level gain text and the consume item are hidden and the
        // use button is deactivated.
        bool showHint = ElementHelper.ShowHint(element.id, nextElement.id);            
        mNextLvAddLabel.text = showHint ? string.Empty : diffEffectDesc;
        // The localized name key is 30000 plus eid, and " lv" with the level is added only when
        // elv is above 0.
        mSelectedElementLabel.text = element.elv > 0 ? (Localization.Get(30000 + element.eid) + " lv" + element.elv) : (Localization.Get(30000 + element.eid));
        mSelectedElementLabel.gradientTop = ElementHelper.ColorMap[element.eid];

        foreach (var kv in mModelMap)
        {
            kv.Value.SetActive(kv.Key == element.eid);
        }
            
        mConsumeItem.Initialize(consumeModel);
        mConsumeItem.gameObject.SetActive(!showHint);
        mCriticalItem.gameObject.SetActive(false);
        if (mSynBtn)
        {
            mUseBtnModel.IsEnabled = mConsumeItem.Data.IsEnough && !showHint;
            mUseBtnModel.IsActived = !showHint;
            mUseButton.Refresh();
        }

        // The neighbours wrap around; with 4 entries and index 0, left is 3 and right is 1.
        int lefIndex = elementIndex - 1;
        lefIndex = lefIndex < 0 ? lefIndex + count : lefIndex;
        lefIndex = lefIndex % count;
        mLeftNotification.SetActive(CanFill(lefIndex));
        int rightIndex = elementIndex + 1;
        rightIndex = rightIndex < 0 ? rightIndex + count : rightIndex;
        rightIndex = rightIndex % count;
        mRightNotification.SetActive(CanFill(rightIndex));

        // If neither neighbour can be filled, the left badge checks one step further back instead;
        // with 4 entries at index 0 it checks index 2, so all three other entries get tested.
        if (!mLeftNotification.activeSelf && !mRightNotification.activeSelf)
        {
            lefIndex = lefIndex - 1;
            lefIndex = lefIndex < 0 ? lefIndex + count : lefIndex;
            lefIndex = lefIndex % count;
            mLeftNotification.SetActive(CanFill(lefIndex));
        }
    }

    /// <summary>
    /// True only when the next level's item cost is affordable, the element is not at max, and the
    /// next entry has no level limit; this mirrors the per-element test in ShowNotification.
    /// </summary>
    private bool CanFill(int elementIndex)
    {
        JDNElement element = mElementTable[elementIndex];
        JDNElement nextElement = ElementHelper.ElementNextProgressList[elementIndex];
        ConsumeItemModel consumeModel = new ConsumeItemModel(nextElement.sub);
        return consumeModel.IsEnough && !ElementHelper.ElementReachMax(element.id) && ElementHelper.ElementLevelLimit(nextElement.id) == 0;
    }

    private void OnPrevious()
    {
        int count = mElementProgressList.Count;
        mElementIndex--;
        // Adding count before the modulo wraps below zero; with 4 entries, 0 becomes -1 and then
        // 3.
        mElementIndex = mElementIndex < 0 ? mElementIndex + count : mElementIndex;
        mElementIndex = mElementIndex % count;

        SwitchElement(mElementIndex);
    }

    private void OnNext()
    {
        int count = mElementProgressList.Count;
        mElementIndex++;
        // With 4 entries, index 3 becomes 4 and then wraps to 0.
        mElementIndex = mElementIndex % count;

        SwitchElement(mElementIndex);
    }

    private void OnToggle()
    {
        SwitchElement(mElementIndex);
    }

    /// <summary>
    /// Linear search returning the first entry with a matching eid, or null when none matches.
    /// </summary>
    private JDNElement GetInfoByEid(int eid)
    {
        foreach (JDNElement element in this.mElementTable)
        {
            if (element.eid == eid)
            {
                return element;
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 进度
    /// </summary>
    private void OnUse()
    {
        // At max level only a popup is shown; otherwise a fill request carrying the cookie and the
        // eid goes out, and its reply is handled by OnSyncData.
        JDNElement element = mElementTable[mElementIndex];
        if (ElementHelper.ElementReachMax(element.id))
        {
            ShowPopView(string.Format(Localization.Get("ElementReachMaxValue"), Localization.Get(30000 + element.eid)));
        }
        else
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", element.eid.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ELEMENT_ADD, arg, OnSyncData);
        }
    }

    private void OnSyncData(uint id, object msg)
    {
        IntMsg imsg = msg as IntMsg;
        // The reply's data is recorded against the eid of the entry selected when the reply
        // arrives, then the cached user data is synced.
        JDNElement element = mElementTable[mElementIndex];
        GameInfo.UserInfo.element.AddElement(element.eid.ToString(), imsg.data);
        GameInfo.SyncUserDataAndShow(imsg.cache);

        // The table is re-read so that element reflects the new level before the glow and button
        // logic use it.
        mElementTable = ElementHelper.ElementPowerList(GameInfo.UserInfo.Occupation);
        element = mElementTable[mElementIndex];

        JDNElement nextElement = ElementHelper.ElementNextProgressList[mElementIndex];
        mUseBtnModel.IsEnabled = false;
        mUseButton.Initialize(mUseBtnModel);
        // Input stays blocked while the glow restarts, the sound plays and the view refreshes.
        EventManager.Instance.SendEvent(EVENTTYPE.INPUT_BLOCK.ToString(), true);

        // Deactivating and then reactivating the glow object restarts its effect from the
        // beginning.
        mElementGlowObjMap[element.eid].SetActive(false);
        mElementGlowObjMap[element.eid].SetActive(true);

        SoundMgr.GetSingle().play_se("ui_elements");
        RefreshView();

        EventManager.Instance.SendEvent(EVENTTYPE.INPUT_BLOCK.ToString(), false);
        mSynBtn = true;
        // The final button state needs enough items and no max level; IsActived follows ShowHint
        // using the next entry read before the refresh.
        mUseBtnModel.IsEnabled = mConsumeItem.Data.IsEnough && !ElementHelper.ElementReachMax(element.id);
        mUseBtnModel.IsActived = !ElementHelper.ShowHint(element.id, nextElement.id);
        mUseButton.Refresh();

        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// 显示效果
    /// </summary>
    private void OnShowEffect()
    {
        // Toggling triggers a full RefreshView, which also rebuilds both lists and the current
        // entry.
        mShowEffectList = !mShowEffectList;
        RefreshView();
    }

    private void OnShowEffectGo(GameObject go)
    {
        OnShowEffect();
    }

    public override void CloseView()
    {
        base.CloseView();
        // Sets a static flag on CharacterPage when this page closes.
        CharacterPage.BackFromSky = true;
    }

    /// <summary>
    /// 显示阻止界面
    /// </summary>
    public void ShowPopView(string msg)
    {
        // The prefab loads through a callback. The anchor is disabled so the fixed local position
        // holds, and z is set 200 below this page's z.
        Single<ResourceHandler>.Instance.LoadRes("Prefabs/CustomUI/PopView", (prefab) =>
        {
            var popViewObj = UIHandler.Instance.Instantiate(prefab, UIHandler.Instance.MainPanel);
            popViewObj.GetComponent<View>().SetDepth((int)EDepthType.MESSAGE);
            var popView = popViewObj.GetComponent<PopView>();
            popView.GetComponent<UIAnchor>().enabled = false;
            popView.transform.localPosition = new Vector3(173.1f, 47.4f, transform.localPosition.z - 200);
            popView.tip.fontSize = 20;
            popView.SetInfo(msg);
        }, true);
    }

    public static bool ShowNotification()
    {
        // Returns false while the player's level is below the page's open level; otherwise true on
        // the first element that passes the same checks as CanFill.
        JDSystemOpen open = GameInfo.PageRightDic.GetElement(PageName.ElementPage);
        if (open != null && open.lv > GameInfo.UserInfo.Level)
        {
            return false;
        }

        bool needFill = false;
        List<JDNElement> elementPower = ElementHelper.ElementPowerList(GameInfo.UserInfo.Occupation);
        foreach (JDNElement element in elementPower)
        {
            // The next-progress entry is looked up at eid minus 1, so eid 1 maps to index 0.
            JDNElement nextProgress = ElementHelper.ElementNextProgressList[element.eid - 1];
            if (GameInfo.CheckCount(nextProgress.sub.id, nextProgress.sub.num) && !ElementHelper.ElementReachMax(element.id) && ElementHelper.ElementLevelLimit(nextProgress.id) == 0)
            {
                needFill = true;
                break;
            }
        }

        return needFill;
    }

    private void OnEnable()
    {
        // Hides every glow so a glow from the last fill is not showing when the page reopens.
        foreach (var item in mElementGlowObjMap.Values)
        {
            item.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // Each pooled attribute node is cast to EffectNode and has its stored last value cleared.
        for (int i = 0; i < mAttrPoolList.m_dynamicNodes.Count; i++)
        {
            (mAttrPoolList.m_dynamicNodes[i] as EffectNode).ClearLastValue();
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener("AttrProgressEnd", AttrProgressEnd);
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(3);
    }

    private void AttrProgressEnd()
    {
        // The event is global, so the sound plays only while this page is the current one.
        if (UIHandler.Instance.CurrentPageName != "ElementPage")
            return;

        SoundMgr.GetSingle().play_se("ui_skillup");
    }
}
