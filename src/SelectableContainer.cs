/*
 * Tracks which SelectableModel items in a list are selected and redraws their views. Every
 * container listens for the global NodeSelect event. ObjSelect ignores items outside its own
 * SelecableList, runs SelectCallback, and, unless CanReceiveEvent is false, updates IsSelected
 * through Select in single or multiple mode. Refresh then pushes the models to the views, either
 * through a UIPoolList or by initialising the Views list directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class SelectableContainer : MonoBehaviour
{
    public List<SelectableView> SpecificViews;
    public SelectableType Type;
    public bool CanReceiveEvent = true;
    public Action<object> SelectCallback;

    /// <summary>
    /// Items are cast to SelectableModel; Select, Refresh and Clear need this list to be set.
    /// </summary>
    public IList SelecableList;

    UIPoolList mPoolList;
    UINodeList mGridList;

    public SelectableContainer(SelectableType type)
    {
        Type = type;
    }

    void Awake()
    {
        mPoolList = gameObject.GetComponent<UIPoolList>();
        mGridList = gameObject.GetComponent<UINodeList>();
        EventManager.Instance.AddListener<object>("NodeSelect", ObjSelect);
    }

    /// <summary>   选择容器中的所有Item   </summary>
    public List<SelectableView> Views
    {
        get
        {
            // Views are collected lazily when none are set. A UINodeList is checked second, so
            // when present it replaces anything taken from the UIPoolList.
            if (SpecificViews == null || SpecificViews != null && SpecificViews.Count == 0)
            {
                if (mPoolList != null)
                {
                    SpecificViews = new List<SelectableView>();
                    for (var i = 0; i < mPoolList.m_dynamicNodes.Count; i++)
                    {
                        SpecificViews.Add(mPoolList.m_dynamicNodes[i] as SelectableView);
                    }
                }
                if (mGridList != null)
                {
                    SpecificViews = new List<SelectableView>();
                    for (int i = 0; i < mGridList.ViewList.Count; i++)
                    {
                        SpecificViews.Add(mGridList.ViewList[i] as SelectableView);
                    }
                }
            }
            return SpecificViews;
        }
        set
        {
            SpecificViews = value;
        }
    }

    public void Select(int id)
    {
        switch (Type)
        {
            // Single mode selects only items with the matching id and clears all others; an id not
            // in the list clears everything.
            case SelectableType.Single://单选
                for (var i = 0; i < SelecableList.Count; i++)
                {
                    (SelecableList[i] as SelectableModel).IsSelected = ((SelecableList[i] as SelectableModel).ID == id);
                }
                break;
            // Multiple mode toggles only items with the matching id; if several share that id, all
            // of them flip.
            case SelectableType.Multiple://多选 
                for (var i = 0; i < SelecableList.Count; i++)
                {
                    if ((SelecableList[i] as SelectableModel).ID == id)
                    {
                        (SelecableList[i] as SelectableModel).IsSelected = !(SelecableList[i] as SelectableModel).IsSelected;
                    }
                }
                break;
        }
        Refresh();
    }

    /// <summary>
    /// Item选中
    /// </summary>
    /// <param name="nodeDataObj">当前选中的Item数据model</param>
    public void ObjSelect(object nodeDataObj)
    {
        if (SelecableList == null)
        {
            return;
        }
        bool findflag = false;
        // Reference equality filters out events from items that belong to other containers.
        for (var i = 0; i < SelecableList.Count; i++)//过滤容器外的Item
        {
            if (SelecableList[i] == nodeDataObj)
            {
                findflag = true;
            }
        }
        if (findflag == false)
        {
            return;
        }
        SelectableModel nodeData = nodeDataObj as SelectableModel;
        // The callback fires even when CanReceiveEvent is false, so a caller can observe clicks
        // without the selection changing.
        if (SelectCallback != null)//点击选择的回调
        {
            SelectCallback(nodeDataObj);
        }
        if (CanReceiveEvent == false)
        {
            return;
        }
        Select(nodeData.ID);
    }

    /// <summary>   刷新选择容器中的所有Item   </summary>
    public void Refresh()
    {
        // Without a pool list, view i shows model i. Views beyond the model count are hidden, and
        // models beyond the view count get no view.
        if (mPoolList == null)
        {
            for (var i = 0; i < Views.Count; i++)
            {
                if (i < SelecableList.Count)
                {
                    Views[i].Initialize(SelecableList[i]);
                }
                Views[i].gameObject.SetActive(i < SelecableList.Count);
            }
        }
        else
        {
            mPoolList.Refresh();
        }
    }

    public SelectableView GetView(int id)
    {
        for (var i = 0; i < Views.Count; i++)
        {
            // Returns the first view whose model has the id, or null if none matches.
            if (Views[i].SelectableModel.ID == id)
            {
                return Views[i];
            }
        }
        return null;
    }

    public void Clear()
    {
        // Clears every selection whatever the mode, then redraws.
        for (var i = 0; i < SelecableList.Count; i++)
        {
            (SelecableList[i] as SelectableModel).IsSelected = false;
        }
        Refresh();
    }
}
