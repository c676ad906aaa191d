/*
 * Shows the function access window: a two-level tab table and a pooled list of access entries for
 * the current sub tab. mTabId holds the selected sub tab and drives both lists. Tab clicks arrive
 * as events from FunctionAccessTypeNode and FunctionAccessSubNode, update mTabId and call
 * RefreshView, which rebuilds everything.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class FunctionAccessPage: View
{
    [UIComponent("CloseButton")]
    private GameObject mCloseButton;

    [UIComponent("Content")]
    private UIPoolList mContentPool;

    [UIComponent("FunctionAccessNode")]
    private GameObject mFunctionAccessNodeObj;

    [UIComponent("TypeTable")]
    private UINodeList mTypeTable;

    [UIComponent("CloseButton")]
    private GameObject mCloseButtonObj;

    private int mTabId;
    private int mTypeId;
    private List<FunctionAccessTypeNodeModel> mTabList = new List<FunctionAccessTypeNodeModel>();
    private List<FunctionAccessNodeModel> mContent = new List<FunctionAccessNodeModel>();

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // The template node gets its FunctionAccessNode behaviour here and is hidden.
        var accessNode = mFunctionAccessNodeObj.AddComponent<FunctionAccessNode>();
        accessNode.gameObject.SetActive(false);
        UIEventListener.Get(mCloseButtonObj).onClick = OnClose;
    }

    private void OnEnable()
    {
        // Listeners are added on enable and removed in OnDisable, so a disabled page receives no
        // tab clicks.
        Single<EventManager>.Instance.AddListener<int>("FuncTabClick", OnTabClick);
        Single<EventManager>.Instance.AddListener<int>("FuncSubTabClick", OnSubTabClick);
    }
    
    public override void RefreshView()
    {
        // With no valid tab yet, such as mTabId still 0, the first detail entry whose id ends in a
        // nonzero digit supplies its type as the tab.
        if (!StaticDatar.G.m_FunctionAccessTab_dic.ContainsKey(mTabId))
        {
            for (int i = 0; i < StaticDatar.G.m_FunctionAccessDetials_list.Count; i++)
            {
                var item = StaticDatar.G.m_FunctionAccessDetials_list[i];
                if (item.id % 10 > 0)
                {
                    mTabId = item.type;
                    break;
                }
            }
        }
        // Rounds the tab down to its hundred: 203 gives 2.03, which floors to 2, so mTypeId is
        // 200.
        mTypeId = Mathf.FloorToInt(mTabId * 0.01f) * 100;
        mTabList.Clear();

        int lastType = 0;
        var tmpSubList = new FunctionAccessTypeNodeModel();
        for (int i = 0; i < StaticDatar.G.m_FunctionAccessTab_list.Count; i++)
        {
            var tabItem = StaticDatar.G.m_FunctionAccessTab_list[i];
            // Tab ids are grouped by hundreds. The first id of a new group becomes a type tab,
            // selected when it equals mTypeId, and later ids in that group become sub tabs only
            // under the selected type. Leading ids below 100 share the initial lastType 0 and are
            // dropped.
            int tmpType = Mathf.FloorToInt(tabItem.id * 0.01f);
            if (lastType != tmpType)
            {
                lastType = tmpType;
                tmpSubList = new FunctionAccessTypeNodeModel();
                mTabList.Add(tmpSubList);
                tmpSubList.ID = tabItem.id;
                tmpSubList.IsSelected = tabItem.id == mTypeId;
                tmpSubList.Name = tabItem.name;
            }
            else if (tmpSubList.IsSelected)
            {
                var subTabModel = new FunctionAccessTypeSubModel();
                subTabModel.ID = tabItem.id;
                subTabModel.IsSelected = tabItem.id == mTabId;
                subTabModel.Name = tabItem.name;
                tmpSubList.SubList.Add(subTabModel);
            }
        }
        mTypeTable.Initialize(mTabList);

        // Rebuilds mContent from the detail rows through the convertor and filter below, then
        // reloads the pool with the ResetToZero scroll option.
        StaticDatar.G.m_FunctionAccessDetials_list.ConvertToList(ref mContent, AccessDetialsConvertor, AccessDetialsFilter);
        mContentPool.Initialize(mContent, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void AccessDetialsConvertor(JDFunctionAccessDetials data, FunctionAccessNodeModel target)
    {
        target.Description = data.desc;
        target.FunctionId = data.jump;
        target.Icon = data.icon;
        target.Title = data.name;
    }

    private bool AccessDetialsFilter(JDFunctionAccessDetials data)
    {
        return data.type != mTabId;
    }

    private void OnClose(GameObject go)
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    private void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener<int>("FuncTabClick", OnTabClick);
        Single<EventManager>.Instance.RemoveListener<int>("FuncSubTabClick", OnSubTabClick);
    }

    private void OnTabClick(int typeId)
    {
        // The loop stops one short of the end so i + 1 stays in range, and the row after the
        // clicked type header, its first sub tab, becomes mTabId. A header on the last row leaves
        // mTabId unchanged.
        for (int i = 0; i < StaticDatar.G.m_FunctionAccessTab_list.Count - 1; i++)
        {
            var item = StaticDatar.G.m_FunctionAccessTab_list[i];
            if (item.id == typeId)
            {
                mTabId = StaticDatar.G.m_FunctionAccessTab_list[i + 1].id;
                break;
            }
        }
        RefreshView();
    }

    private void OnSubTabClick(int tabId)
    {
        mTabId = tabId;
        RefreshView();
    }
}
