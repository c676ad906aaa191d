/*
 * Lets the user pick equipment from two tabs, each shown through a pooled scrolling list. One list
 * is built from GameInfo.UserInfo.EPos and the other from GameInfo.UserInfo.equip. Awake wires the
 * tab container and the standalone nodes, then shows the first tab. SetInfo supplies the current
 * equipment key, click handlers, convertors, a filter and an optional sort. RefreshView turns the
 * user data into node models through the convertors, sorts them, feeds the pool lists and rebinds
 * the item click on every pooled node. The remaining methods switch, close or hide tabs and open a
 * guide.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class EquipSelector : View
{
    [UIComponent("ContainerType")]
    SelectableContainer mTypeTabContainer;

    [UIComponent("ContainerTab1")]
    InventoryTabView mContainerTabView1;

    [UIComponent("ContainerTab2")]
    InventoryTabView mContainerTabView2;

    List<SelectableView> mContainerTypeViewList = new List<SelectableView>();

    List<EquipEnhanceNodeModel> mSelfEquipList = new List<EquipEnhanceNodeModel>();
    List<EquipEnhanceNodeModel> mBagEquipList = new List<EquipEnhanceNodeModel>();

    [UIComponent("SelfEquipList")]
    GameObject mSelfEquipListObject;

    [UIComponent("SelfPanel")]
    UIPoolList mSelfPoolList;

    SelectableContainer mSelfSelectableList;

    [UIComponent("SelfEquipNode")]
    GameObject mSelfEquipNodeObject;

    public EquipEnhanceNodeView mSelfEquipNode;

    [UIComponent("BagEquipList")]
    GameObject mBagEquipListObject;

    [UIComponent("BagPanel")]
    UIPoolList mBagPoolList;

    SelectableContainer mBagSelectableList;

    [UIComponent("BagEquipNode")]
    GameObject mBagEquipNodeObject;

    public EquipEnhanceNodeView mBagEquipNode;

    List<ClosableTabModel> mTypeModelList = new List<ClosableTabModel>();

    string mEquipKey;

    public System.Action<EquipData, EquipEnhanceNodeModel, int> SelfEquipConvertor;
    public System.Func<EquipData, int, bool> SelfEquipFilter;
    public System.Action<KeyValuePair<string, EquipData>, EquipEnhanceNodeModel, int> BagEquipConvertor;
    public System.Func<EquipData, int, bool> BagEquipFilter;
    /// <summary>
    /// Records whether each list has been shown once; until then, OnTabSelect resets that list's
    /// scroll to the top.
    /// </summary>
    bool mSelfEquipFirstPos = false;
    bool mBagEquipFirstPos = false;
    /// <summary>
    /// Optional sort applied after conversion; null keeps the order the conversion produced.
    /// </summary>
    System.Comparison<EquipEnhanceNodeModel> mCompareMethod = null;

    EventDelegate.Callback mSelfItemClick;
    EventDelegate.Callback mBagItemClick;

    [UIComponent("GuideBtn")]
    public GameObject GuideBtnObj;
    int mGuideType = 0;

    private void Awake()
    {
        // Runs first because every later step in Awake reads the UIComponent-tagged fields.
        UIComponentAttribute.InitComponents(gameObject, this);

        {
            // Tab ID 0 drives the EPos list and ID 1 the equip list. Each model's index must match
            // the tab view added at the same index below, because HideBagTab and the close methods
            // pair models and views by index.
            ClosableTabModel tabModel = new ClosableTabModel();

            tabModel.ID = 0;
            tabModel.IsSelected = true;
            tabModel.TabName = Localization.Get("EquipEnhanceOnSelf");

            mTypeModelList.Add(tabModel);
        }

        {
            ClosableTabModel tabModel = new ClosableTabModel();
            tabModel.ID = 1;
            tabModel.IsSelected = false;
            tabModel.TabName = Localization.Get("EquipEnhanceOnBag");

            mTypeModelList.Add(tabModel);
        }

        mContainerTabView1.Awake();
        mContainerTabView2.Awake();

        mContainerTypeViewList.Add(mContainerTabView1);
        mContainerTypeViewList.Add(mContainerTabView2);

        mTypeTabContainer.Views = mContainerTypeViewList;
        mTypeTabContainer.SelecableList = mTypeModelList;
        mTypeTabContainer.SelectCallback = OnTabSelect;

        // These standalone nodes are created as components, made non-operable and hidden. SetInfo
        // binds the same handlers on them as on the pooled nodes.
        mSelfEquipNode = mSelfEquipNodeObject.AddComponent<EquipEnhanceNodeView>();
        mSelfEquipNode.EquipUnit.CanOperate = false;
        mSelfEquipNodeObject.gameObject.SetActive(false);

        mBagEquipNode = mBagEquipNodeObject.AddComponent<EquipEnhanceNodeView>();
        mBagEquipNode.EquipUnit.CanOperate = false;
        mBagEquipNodeObject.gameObject.SetActive(false);

        mSelfSelectableList = mSelfPoolList.gameObject.GetComponent<SelectableContainer>();
        mBagSelectableList = mBagPoolList.gameObject.GetComponent<SelectableContainer>();

        // Shows the first tab. SetInfo has not run yet, so the convertors are null and RefreshView
        // leaves both lists unfilled.
        OnTabSelect(mTypeModelList[0]);
    }

    // 关键设置 回调 和转换器
    public void SetInfo(
        string equipKey,
        EventDelegate selfEquipEventHandler,
        EventDelegate bagEquipEventHandler,
        System.Action<EquipData, EquipEnhanceNodeModel, int> selfEquipConvertor = null,
        System.Action<KeyValuePair<string, EquipData>, EquipEnhanceNodeModel, int> bagEquipConvertor = null,
        System.Func<EquipData, int, bool> selfFilter = null,
        System.Comparison<EquipEnhanceNodeModel> compareMethod = null,
        EventDelegate.Callback selfItemClick = null,
        EventDelegate.Callback bagItemClick = null)
    {
        // The default convertors mark the entry whose key equals this one as selected.
        mEquipKey = equipKey;

        // Without a custom handler, an item click falls back to the SelfClick of this standalone
        // node's unit.
        mSelfItemClick = selfItemClick ?? mSelfEquipNode.EquipUnit.SelfClick;
        EventDelegate.Set(mSelfEquipNode.m_onClick, selfEquipEventHandler);
        EventDelegate.Set(mSelfEquipNode.EquipUnit.m_onClick, mSelfItemClick);
        // 添加回调
        for (int i = 0; i < mSelfPoolList.m_dynamicNodes.Count; ++i)
        {
            // Nodes the pool already holds get both handlers here; RefreshView later rebinds only
            // the item click.
            EventDelegate.Set(mSelfPoolList.m_dynamicNodes[i].m_onClick, selfEquipEventHandler);
            EventDelegate.Set((mSelfPoolList.m_dynamicNodes[i] as EquipEnhanceNodeView).EquipUnit.m_onClick, mSelfItemClick);
        }

        mBagItemClick = bagItemClick ?? mBagEquipNode.EquipUnit.SelfClick;
        EventDelegate.Set(mBagEquipNode.m_onClick, bagEquipEventHandler);
        EventDelegate.Set(mBagEquipNode.EquipUnit.m_onClick, mBagItemClick);
        // 添加回调
        for (int i = 0; i < mBagPoolList.m_dynamicNodes.Count; ++i)
        {
            EventDelegate.Set(mBagPoolList.m_dynamicNodes[i].m_onClick, bagEquipEventHandler);
            EventDelegate.Set((mBagPoolList.m_dynamicNodes[i] as EquipEnhanceNodeView).EquipUnit.m_onClick, mBagItemClick);
        }

        // Passing null for a convertor restores the default one.
        SelfEquipConvertor = selfEquipConvertor ?? DefaultSelfEquipConvertor;
        BagEquipConvertor = bagEquipConvertor ?? DefaultBagEquipConvertor;

        SelfEquipFilter = selfFilter ?? DefaultEquipFilter;
        BagEquipFilter = selfFilter ?? DefaultEquipFilter;

        mCompareMethod = compareMethod;
    }

    // 默认转换方法
    public void DefaultSelfEquipConvertor(EquipData data,
        EquipEnhanceNodeModel target,
        int index)
    {
        // ID is the index handed in by the conversion, not a value taken from the data.
        target.ID = index;
        target.IsSelected = data.key == mEquipKey;
        target.EquipModel.SetInfo(data, false);
        target.EquipData = data;
        target.Hint = string.Empty;
    }
    /// <summary>
    /// Same as the self version, but it reads the key from the pair and the equipment from its
    /// value.
    /// </summary>
    public void DefaultBagEquipConvertor(KeyValuePair<string, EquipData> data,
        EquipEnhanceNodeModel target,
        int index)
    {
        target.ID = index;

        target.IsSelected = data.Key == mEquipKey;

        target.EquipModel.SetInfo(data.Value, false);
        target.EquipData = data.Value;
        target.Hint = string.Empty;
    }

    // 默认过滤方法
    public bool DefaultEquipFilter(EquipData data, int index)
    {
        // Returns true only for a null entry; ConvertToListWithIndex decides what true means.
        return null == data;
    }

    public override void RefreshView()
    {
        base.RefreshView();
        mTypeTabContainer.Refresh();

        // 装备列表显示
        if (null != SelfEquipConvertor)
            GameInfo.UserInfo.EPos.ConvertToListWithIndex(ref mSelfEquipList, SelfEquipConvertor, SelfEquipFilter);
        // Sorting runs after conversion and before Initialize, so the pool shows the sorted order.
        if (null != mCompareMethod)
            mSelfEquipList.Sort(mCompareMethod);
        // KeepCurrentPosition keeps the scroll where it was, so a refresh does not jump back to
        // the top.
        mSelfPoolList.Initialize(mSelfEquipList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        // 更新回调
        for (int i = 0; i < mSelfPoolList.m_dynamicNodes.Count; ++i)
        {
            // Rebinding after Initialize gives every node the pool holds now the current item
            // click.
            EventDelegate.Set((mSelfPoolList.m_dynamicNodes[i] as EquipEnhanceNodeView).EquipUnit.m_onClick, mSelfItemClick);
        }

        // The selectable container gets the same list instance that the pool shows.
        mSelfSelectableList.SelecableList = mSelfEquipList;

        // The bag side repeats the same steps, using the equip data and the pair-based convertor.
        if (null != BagEquipConvertor)
            GameInfo.UserInfo.equip.ConvertToListWithIndex(ref mBagEquipList, BagEquipConvertor, BagEquipFilter);
        if (null != mCompareMethod)
            mBagEquipList.Sort(mCompareMethod);
        mBagPoolList.Initialize(mBagEquipList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        // 更新回调
        for (int i = 0; i < mBagPoolList.m_dynamicNodes.Count; ++i)
        {
            EventDelegate.Set((mBagPoolList.m_dynamicNodes[i] as EquipEnhanceNodeView).EquipUnit.m_onClick, mBagItemClick);
        }

        mBagSelectableList.SelecableList = mBagEquipList;
    }

    public void MoveToHeadNode()
    {
        // Rebuilds both lists from their current models with the scroll reset to the top.
        mSelfPoolList.Initialize(mSelfEquipList, UIPoolList.E_ScrollOption.ResetToZero);
        mBagPoolList.Initialize(mBagEquipList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    void OnTabSelect(object tabModel)
    {
        SelectableModel model = tabModel as SelectableModel;

        // ID 0 shows the EPos list and any other ID shows the bag list, so only one list object is
        // active at a time.
        if ((tabModel as SelectableModel).ID == 0)
        {
            mSelfEquipListObject.SetActive(true);
            mBagEquipListObject.SetActive(false);
        }
        else
        {
            mSelfEquipListObject.SetActive(false);
            mBagEquipListObject.SetActive(true);
        }

        RefreshView();

        // 在未显示过时，放回顶部
        // 显示过一次则无需放置，已显示的状态会自动被保持
        if (model.ID == 0)
        {
            // For example, the first view of the self tab resets its list. The first switch to the
            // bag tab resets the bag list once. Returning to self then keeps the position that
            // RefreshView preserved.
            if (!mSelfEquipFirstPos)
            {
                mSelfPoolList.Initialize(mSelfEquipList, UIPoolList.E_ScrollOption.ResetToZero);
                mSelfEquipFirstPos = true;
            }
        }
        else
        {
            if (!mBagEquipFirstPos)
            {
                mBagPoolList.Initialize(mBagEquipList, UIPoolList.E_ScrollOption.ResetToZero);
                mBagEquipFirstPos = true;
            }
        }
    }

    // 强行选中 Self
    public void OnSelfSelect()
    {
        // Updates the lists first, then selects the same ID in the tab container.
        OnTabSelect(mTypeModelList[0]);
        mTypeTabContainer.Select(mTypeModelList[0].ID);
    }

    // 强行选中 Bag
    public void OnBagSelect()
    {
        OnTabSelect(mTypeModelList[1]);
        mTypeTabContainer.Select(mTypeModelList[1].ID);
    }

    #region 开启/隐藏对应 Tab
    // 全部显示
    public void ActiveAllTabs()
    {
        // Only clears the closed flags; nothing is refreshed here.
        for (int i = 0; i < mTypeModelList.Count; ++i)
        {
            mTypeModelList[i].IsClosed = false;
        }
    }

    public void CloseBagTab()
    {
        for (int i = 0; i < mTypeModelList.Count; ++i)
        {
            // Tabs with a non-zero ID are reopened and the ID 0 tab is closed. If that closed tab
            // was selected, a NodeSelect event carries the data of the tab view at index 1.
            if (0 != mTypeModelList[i].ID)
            { mTypeModelList[i].IsClosed = false; }
            else
            {
                mTypeModelList[i].IsClosed = true;
                if (mTypeModelList[i].IsSelected)
                {
                    Single<EventManager>.Instance.SendEvent("NodeSelect", mContainerTypeViewList[1].m_data);
                }
            }
        }
    }

    public void HideBagTab()
    {
        for (int i = 0; i < mContainerTypeViewList.Count; ++i)
        {
            // Every tab view stops receiving clicks, and only the view whose model has ID 0 stays
            // active. Views and models are paired by index.
            mContainerTypeViewList[i].GetComponent<BoxCollider>().enabled = false;
        }
        for (int i = 0; i < mContainerTypeViewList.Count; ++i)
        {
            mContainerTypeViewList[i].gameObject.SetActive(mTypeModelList[i].ID == 0);
        }
    }

    public void CloseEquipTab()
    {
        for (int i = 0; i < mTypeModelList.Count; ++i)
        {
            // The ID 0 tab stays open and every other tab is closed. A closed tab that was
            // selected sends NodeSelect with the data of the tab view at index 0.
            if (0 == mTypeModelList[i].ID)
            { mTypeModelList[i].IsClosed = false; }
            else
            {
                mTypeModelList[i].IsClosed = true;
                if (mTypeModelList[i].IsSelected)
                {
                    Single<EventManager>.Instance.SendEvent("NodeSelect", mContainerTypeViewList[0].m_data);
                }
            }
        }
    }
    #endregion

    public void SetGuideType(int guideType)
    {
        mGuideType = guideType;
        // Assigning onClick replaces any earlier handler, so repeated calls leave one handler that
        // uses the latest guide type.
        UIEventListener.Get(GuideBtnObj).onClick = OnGuide;
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(mGuideType);
    }
}
