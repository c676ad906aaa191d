/*
 * Drives a rune equip screen with two tabs: runes in equipped positions and runes in the bag.
 * Awake wires the tab container and the two pooled lists and selects the equipped tab. SetInfo
 * then supplies click handlers, convertors, a filter and a sort order. RefreshView rebuilds both
 * lists from GameInfo.UserInfo.RPos and GameInfo.UserInfo.rune through those delegates and hands
 * the results to the pools and their selection containers. OnTabSelect toggles which list is
 * visible, refreshes, and scrolls each list to the top the first time its tab is shown.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 符文装备穿戴界面.
/// </summary>
public class RuneSelector : View
{
    /// <summary>
    /// Index标签容器.
    /// </summary>
    [UIComponent("ContainerType", UIComponentAttribute.E_KeyType.Name, true)]
    private SelectableContainer mTypeTabContainer;

    /// <summary>
    /// 穿戴中container tab.
    /// </summary>
    [UIComponent("ContainerTab1", UIComponentAttribute.E_KeyType.Name, true)]
    private InventoryTabView mContainerTabView1;

    /// <summary>
    /// 仓库中container tab.
    /// </summary>
    [UIComponent("ContainerTab2", UIComponentAttribute.E_KeyType.Name, true)]
    private InventoryTabView mContainerTabView2;

    /// <summary>
    /// 自己已装备的列表.
    /// </summary>
    [UIComponent("SelfEquipList", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mSelfEquipListObject;

    /// <summary>
    /// 自己已装备的列表.
    /// </summary>
    [UIComponent("SelfPanel", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mSelfPoolList;

    /// <summary>
    /// Taken in Awake from the same GameObject as mSelfPoolList; RefreshView points its
    /// SelecableList at mSelfEquipList so selection tracks the rebuilt list.
    /// </summary>
    private SelectableContainer mSelfSelectableList;

    /// <summary>
    /// 自己已装备的武器.
    /// </summary>
    [UIComponent("SelfEquipNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mSelfEquipNodeObject;

    /// <summary>
    /// 自己已装备的条目.
    /// </summary>
    private EquipEnhanceNodeView mSelfEquipNode;

    /// <summary>
    /// 背包符文列表.
    /// </summary>
    [UIComponent("BagEquipList", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mBagEquipListObject;
    
    /// <summary>
    /// 背包武器列表.
    /// </summary>
    [UIComponent("BagPanel", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mBagPoolList;
    
    /// <summary>
    /// Bag counterpart of mSelfSelectableList, read from mBagPoolList's GameObject and fed
    /// mBagEquipList in RefreshView.
    /// </summary>
    private SelectableContainer mBagSelectableList;
    
    /// <summary>
    /// 背包武器列表.
    /// </summary>
    [UIComponent("BagEquipNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mBagEquipNodeObject;

    /// <summary>
    /// 背包武器列表.
    /// </summary>
    private EquipEnhanceNodeView mBagEquipNode;

    /// <summary>
    /// 引导按钮.
    /// </summary>
    [UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject GuideBtnObj;
    
    /// <summary>
    /// 自己已装备的物品转换成符文穿戴界面条目.
    /// </summary>
    public System.Action<RuneData, EquipEnhanceNodeModel, int> SelfEquipConvertor;

    /// <summary>
    /// 自己已装备的物品的过滤函数.
    /// </summary>
    public System.Func<RuneData, int, bool> SelfEquipFilter;

    /// <summary>
    /// 背包 物品内容转换成符文穿戴界面条目.
    /// </summary>
    public System.Action<KeyValuePair<string, RuneData>, EquipEnhanceNodeModel, int> BagEquipConvertor;

    /// <summary>
    /// 背包物品的过滤函数.
    /// </summary>
    public System.Func<RuneData, int, bool> BagEquipFilter;

    /// <summary>
    /// 界面条目数据源1.全部Tab下的类型有：
    /// 0 : 穿戴中
    /// 1 : 背包中.
    /// </summary>
    private List<SelectableView> mContainerTypeViewList = new List<SelectableView>();

    /// <summary>
    /// 已装备武器列表的条目数据.
    /// </summary>
    private List<EquipEnhanceNodeModel> mSelfEquipList = new List<EquipEnhanceNodeModel>();
    /// <summary>
    /// 已装备武器列表的条目排序算法.
    /// </summary>
    private System.Comparison<EquipEnhanceNodeModel> mCompareMethod;
    /// <summary>
    /// 已装备武器列表的当前装备条目的key.
    /// </summary>
    private string mEquipKey;

    /// <summary>
    /// 已装备列表是否已回到顶端.
    /// </summary>
    private bool mSelfEquipFirstPos;

    /// <summary>
    /// 背包列表是否已回到顶端.
    /// </summary>
    private bool mBagEquipFirstPos;

    /// <summary>
    /// 引导类型.
    /// </summary>
    private int mGuideType;

    /// <summary>
    /// 背包武器列表的条目数据.
    /// </summary>
    private List<EquipEnhanceNodeModel> mBagEquipList = new List<EquipEnhanceNodeModel>();

    /// <summary>
    /// 右上角标签的数据模型.
    /// 0:穿戴中
    /// 1:背包中.
    /// </summary>
    private List<ClosableTabModel> mTypeModelList = new List<ClosableTabModel>();

    /// <summary>
    /// 初始化.
    /// </summary>
    private void Awake()
    {
        // Every later step dereferences the UIComponent-marked fields, so component setup has to
        // come first.
        UIComponentAttribute.InitComponents(this.gameObject, this);

        // 设置Index标签 (第一级)
        ClosableTabModel tab1 = new ClosableTabModel();
        // Tab IDs 0 and 1 match each tab's index in mTypeModelList and mContainerTypeViewList;
        // OnTabSelect treats ID 0 as the equipped list and any other ID as the bag, and the Close*
        // methods also choose tabs by ID.
        tab1.ID = 0;
        tab1.IsSelected = true;
        tab1.TabName = Localization.Get("EquipEnhanceOnSelf");
        mTypeModelList.Add(tab1);

        ClosableTabModel tab2 = new ClosableTabModel();
        tab2.ID = 1;
        tab2.IsSelected = false;
        tab2.TabName = Localization.Get("EquipEnhanceOnBag");
        mTypeModelList.Add(tab2);

        // The tab views are initialised by hand before the container receives them, so they are
        // ready when the container first draws them.
        mContainerTabView1.Awake();
        mContainerTabView2.Awake();
        mContainerTypeViewList.Add(mContainerTabView1);
        mContainerTypeViewList.Add(mContainerTabView2);

        // With SelectCallback set to OnTabSelect, a user tab click takes the same path as the
        // explicit call at the end of Awake.
        mTypeTabContainer.Views = mContainerTypeViewList;
        mTypeTabContainer.SelecableList = mTypeModelList;
        mTypeTabContainer.SelectCallback = OnTabSelect;

        // 自己已装备的武器
        mSelfEquipNode = mSelfEquipNodeObject.AddComponent<EquipEnhanceNodeView>();
        // The template nodes accept no item operations and stay hidden; they still receive click
        // handlers in SetInfo.
        mSelfEquipNode.EquipUnit.CanOperate = false;
        mSelfEquipNodeObject.gameObject.SetActive(false);

        // 背包符文
        mBagEquipNode = mBagEquipNodeObject.AddComponent<EquipEnhanceNodeView>();
        mBagEquipNode.EquipUnit.CanOperate = false;
        mBagEquipNodeObject.gameObject.SetActive(false);

        // The selection containers sit on the same objects as the pool lists, so each list's data
        // and selection live on one node.
        mSelfSelectableList = mSelfPoolList.gameObject.GetComponent<SelectableContainer>();
        mBagSelectableList = mBagPoolList.gameObject.GetComponent<SelectableContainer>();

		// Matches tab1.IsSelected = true. If SetInfo has not run and no delegate was assigned
		// directly, the convertors are null and RefreshView skips conversion, so the pools start
		// from the current lists, which may be empty.
		OnTabSelect(tab1);
    }

    /// <summary>
    /// Set the information.
    /// </summary>
    /// <param name="equipKey">当前装备武器的key.</param>
    /// <param name="selfEquipEventHandler">穿戴中列表项单击处理.</param>
    /// <param name="bagEquipEventHandler">背包中列表项单击处理.</param>
    /// <param name="selfEquipConvertor">已装备武器数据模型转换函数.</param>
    /// <param name="bagEquipConvertor">背包武器数据模型转换函数.</param>
    /// <param name="selfFilter">已装备武器列表过滤函数.</param>
    /// <param name="compareMethod">列表项的排序.</param>
    public void SetInfo(string equipKey, EventDelegate selfEquipEventHandler, EventDelegate bagEquipEventHandler,
        System.Action<RuneData, EquipEnhanceNodeModel, int> selfEquipConvertor = null,
        System.Action<KeyValuePair<string, RuneData>, EquipEnhanceNodeModel, int> bagEquipConvertor = null,
        System.Func<RuneData, int, bool> selfFilter = null, System.Comparison<EquipEnhanceNodeModel> compareMethod = null)
    {
        // 设置装备条目的数据修改函数
        mEquipKey = equipKey;

        // 设置列表条目点击事件
        EventDelegate.Set(mSelfEquipNode.m_onClick, selfEquipEventHandler);
        // Sets the handler on the template node and on every node in m_dynamicNodes at this
        // moment; only nodes already in that list are covered by this loop.
        for (int i = 0; i < mSelfPoolList.m_dynamicNodes.Count; i++)
        {
            EventDelegate.Set(mSelfPoolList.m_dynamicNodes[i].m_onClick, selfEquipEventHandler);
        }
        EventDelegate.Set(mBagEquipNode.m_onClick, bagEquipEventHandler);
        for (int i = 0; i < mBagPoolList.m_dynamicNodes.Count; i++)
        {
            EventDelegate.Set(mBagPoolList.m_dynamicNodes[i].m_onClick, bagEquipEventHandler);
        }

        // 装备数据的数据修改函数
        this.SelfEquipConvertor = selfEquipConvertor ?? this.DefaultSelfEquipConvertor;
        this.BagEquipConvertor = bagEquipConvertor ?? this.DefaultBagEquipConvertor;
        this.SelfEquipFilter = selfFilter ?? this.DefaultEquipFilter;
        // Both filters take the same selfFilter argument, so one custom filter applies to the
        // equipped list and the bag list alike.
        this.BagEquipFilter = selfFilter ?? this.DefaultEquipFilter;

        // 自己已装备武器列表的排序算法
        mCompareMethod = compareMethod;
    }

    /// <summary>
    /// 部队以及装备的默认的数据修改函数.
    /// </summary>
    /// <param name="data">转换前的装备模型.</param>
    /// <param name="target">需要转换的装备模型.</param>
    /// <param name="index">Index.</param>
    public void DefaultSelfEquipConvertor(RuneData data, EquipEnhanceNodeModel target, int index)
    {
        // The equipped rune is marked selected by key. Example: with mEquipKey "a", a RuneData
        // whose key is "a" gets IsSelected true and all others false.
        target.ID = index;
        target.IsSelected = data.key == mEquipKey;
        target.EquipModel.SetInfo(data);
        target.RuneData = data;
        target.Hint = string.Empty;
    }

    /// <summary>
    /// 部队以及装备的默认的数据修改函数.
    /// </summary>
    /// <param name="data">转换前的装备模型.</param>
    /// <param name="target">需要转换的装备模型.</param>
    /// <param name="index">Index.</param>
    public void DefaultBagEquipConvertor(KeyValuePair<string, RuneData> data, EquipEnhanceNodeModel target, int index)
    {
        // Same as the equipped convertor, except the key comes from the dictionary entry's Key,
        // not from the RuneData itself.
        target.ID = index;
        target.IsSelected = data.Key == mEquipKey;
        target.EquipModel.SetInfo(data.Value);
        target.RuneData = data.Value;
        target.Hint = string.Empty;
    }

    /// <summary>
    /// 默认的装备过滤函数.
    /// </summary>
    /// <returns><c>true</c>, if equip filter was defaulted, <c>false</c> otherwise.</returns>
    /// <param name="data">数据.</param>
    /// <param name="index">Index.</param>
    public bool DefaultEquipFilter(RuneData data, int index)
    {
        // Returns true only for a null entry; what true means is decided by
        // ConvertToListWithIndex.
        return data == null;
    }

    /// <summary>
    /// 刷新界面内容.
    /// </summary>
    public override void RefreshView()
    {
        base.RefreshView();
        mTypeTabContainer.Refresh();

        // 穿戴装备的列表
        if (SelfEquipConvertor != null)
        {
            // The list is passed by ref so the conversion can refill or replace it; each element
            // goes through SelfEquipFilter and then SelfEquipConvertor with its index.
            GameInfo.UserInfo.RPos.ConvertToListWithIndex<RuneData, EquipEnhanceNodeModel>(
                    ref mSelfEquipList,
                    SelfEquipConvertor,
                    SelfEquipFilter);
        }

        // One comparison sorts both lists, so it has to suit equipped and bag items alike.
        if (mCompareMethod != null)
        {
            mSelfEquipList.Sort(mCompareMethod);
        }

        // KeepCurrentPosition keeps a refresh from jumping the scroll. The selection list is
        // reassigned afterwards so it refers to the rebuilt data.
        this.mSelfPoolList.Initialize(mSelfEquipList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        mSelfSelectableList.SelecableList = mSelfEquipList;

        // 仓库中的装备列表
        if (BagEquipConvertor != null)
        {
            // The bag source is keyed by string, so the convertor gets the whole key/value pair.
            GameInfo.UserInfo.rune.ConvertToListWithIndex<string, RuneData, EquipEnhanceNodeModel>(
                        ref mBagEquipList,
                        BagEquipConvertor,
                        BagEquipFilter);
        }

        if (mCompareMethod != null)
        {
            mBagEquipList.Sort(mCompareMethod);
        }

        this.mBagPoolList.Initialize(mBagEquipList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        mBagSelectableList.SelecableList = mBagEquipList;
    }

    /// <summary>
    /// 使列表回归顶端.
    /// </summary>
    public void MoveToHeadNode()
    {
        // Scrolls both lists to the top without refreshing data and without touching the
        // first-visit flags used by OnTabSelect.
        this.mSelfPoolList.Initialize(mSelfEquipList, UIPoolList.E_ScrollOption.ResetToZero);
        this.mBagPoolList.Initialize(mBagEquipList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    /// <summary>
    /// 一级标签的选中事件响应函数.
    /// </summary>
    /// <param name="tabModel">二级标签的item.</param>
    private void OnTabSelect(object tabModel)
    {
        // tabModel must be a SelectableModel such as ClosableTabModel; with any other object item
        // is null and item.ID throws.
        SelectableModel item = tabModel as SelectableModel;

        // 穿戴 + 背包
        if (item.ID == 0)
        {
            // Exactly one list object is active: ID 0 shows the equipped list, every other ID
            // shows the bag.
            mSelfEquipListObject.SetActive(true);
            mBagEquipListObject.SetActive(false);
        }
        else
        {
            mSelfEquipListObject.SetActive(false);
            mBagEquipListObject.SetActive(true);
        }

        // Refreshes before the first-visit reset, so the scroll reset acts on freshly converted
        // lists.
        RefreshView();

        if (item.ID == 0)
        {
            // On the first visit to each tab its list scrolls to the top, and later visits keep
            // the position. The flags are only ever set to true, so this happens once per tab per
            // instance.
            if (!mSelfEquipFirstPos)
            {
                mSelfPoolList.Initialize(mSelfEquipList, UIPoolList.E_ScrollOption.ResetToZero);
                mSelfEquipFirstPos = true;
            }
        }
        else if (!mBagEquipFirstPos)
        {
            mBagPoolList.Initialize(mBagEquipList, UIPoolList.E_ScrollOption.ResetToZero);
            mBagEquipFirstPos = true;
        }
    }

    /// <summary>
    /// 选中已装备界面.
    /// </summary>
    public void OnSelfSelect()
    {
        // Updates the visible list first, then moves the tab highlight in the container to the
        // same ID.
        OnTabSelect(mTypeModelList[0]);
        mTypeTabContainer.Select(mTypeModelList[0].ID);
    }

    /// <summary>
    /// 选中背包武器界面.
    /// </summary>
    public void OnBagSelect()
    {
        OnTabSelect(mTypeModelList[1]);
        mTypeTabContainer.Select(mTypeModelList[1].ID);
    }

    /// <summary>
    /// 启用所有的Tab.
    /// </summary>
    public void ActiveAllTabs()
    {
        // Only clears IsClosed on every tab; the change becomes visible when
        // mTypeTabContainer.Refresh runs in RefreshView.
        for (int i = 0; i < mTypeModelList.Count; i++)
        {
            mTypeModelList[i].IsClosed = false;
        }
    }

    /// <summary>
    /// 只保留背包Tab.
    /// </summary>
    public void CloseBagTab()
    {
        for (int i = 0; i < mTypeModelList.Count; i++)
        {
            // Keeps every tab except ID 0 open and closes tab 0, the equipped tab. If that closed
            // tab was selected, a "NodeSelect" event carries view 1's data so the selection moves
            // to the bag tab.
            if (mTypeModelList[i].ID != 0)
            {
                mTypeModelList[i].IsClosed = false;
            }
            else
            {
                mTypeModelList[i].IsClosed = true;

                if (mTypeModelList[i].IsSelected)
                {
                    GameCore.EventManager.Instance.SendEvent<object>("NodeSelect", mContainerTypeViewList[1].m_data);
                }
            }
        }
    }

    /// <summary>
    /// 只保留装备Tab.
    /// </summary>
    public void CloseEquipTab()
    {
        for (int i = 0; i < mTypeModelList.Count; i++)
        {
            // Mirror of CloseBagTab: tab 0 stays open, every other tab closes, and a selected
            // closed tab sends "NodeSelect" with view 0's data.
            if (mTypeModelList[i].ID == 0)
            {
                mTypeModelList[i].IsClosed = false;
            }
            else
            {
                mTypeModelList[i].IsClosed = true;

                if (mTypeModelList[i].IsSelected)
                {
                    GameCore.EventManager.Instance.SendEvent<object>("NodeSelect", mContainerTypeViewList[0].m_data);
                }
            }
        }
    }

    /// <summary>
    /// 引导类型.
    /// </summary>
    /// <param name="guideType">引导类型.</param>
    public void SetGuideType(int guideType)
    {
        // The type is stored for OnGuide. Assigning onClick replaces any earlier handler, so
        // repeated calls do not stack.
        mGuideType = guideType;
        UIEventListener.Get(this.GuideBtnObj).onClick = OnGuide;
    }

    /// <summary>
    /// 引导
    /// </summary>
    /// <param name="go">游戏对象.</param>
    private void OnGuide(GameObject go)
    {
        // Reads mGuideType at click time, so the latest SetGuideType value is used.
        GuidePage.ShowGuide(mGuideType);
    }
}
