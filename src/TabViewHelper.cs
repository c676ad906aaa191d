/*
 * Pages a data list through a fixed set of showCount nodes, with left and right buttons that move
 * one page at a time. Nodes are made in Awake, or in Init when hasPanel is set. Data must be set
 * before RefreshView runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using ResourceLoad;
using NetworkFrame;

public class TabViewHelper : MonoBehaviour
{
    public GameObject Node;

    public  UIGrid grid;
    /// <summary>
    /// Index in Data of the first visible item.
    /// </summary>
    private int curIndex = 0;
    private List<Node> nodes = new List<Node>();

    public GameObject BtnLeft;
    public GameObject BtnRight;

    public int showCount = 3;

    //列表数据
    private List<object> DataList = new List<object>();
    public bool hasPanel = false;
    public List<object> Data
    {
        get
        {
            return DataList;
        }
        set
        {
            DataList = value;
        }
    }

    private void InitNodes()
    {
        Transform trans = grid.transform;
        for (int i = 0; i < showCount; ++i)
        {
            // Clones the template node under the grid; the template itself is hidden in Awake.
            GameObject g = Single<UIHandler>.Instance.Instantiate(Node, trans);
            nodes.Add(g.GetComponent<Node>());
        }

        grid.Reposition();
    }

    void Awake()
    {
        this.Node.SetActive(false);
        if(!hasPanel)
        {
            InitNodes();
        }
     
    }

    public void Init()
    {

        //有parent 就是聊天框使用的

        if(hasPanel && nodes.Count == 0)
        {
            InitNodes();
        }

        RefreshView();
    }

    public void Init(int index)
    {

        //有parent 就是聊天框使用的

        if (hasPanel && nodes.Count == 0)
        {
            InitNodes();
        }

        // curIndex is used as given, so pages start at that index.
        curIndex = index;

        RefreshView();
    }

    public void OnLeft()
    {
        curIndex -= showCount;
        RefreshView();
    }

    public void OnRight()
    {
        curIndex += showCount;
        RefreshView();
    }

    public void RefreshView()
    {
        // Example with 7 items and showCount 3. At curIndex 0, items 0 to 2 show with only the
        // right button. At 3, items 3 to 5 show with both buttons. At 6, item 6 shows with only
        // the left button.
        if(Data.Count <= showCount)
        {
            BtnLeft.SetActive(false);
            BtnRight.SetActive(false);
        }
        else if(curIndex == 0)
        {
            BtnLeft.SetActive(false);
            BtnRight.SetActive(true);
        }
        else if(curIndex + showCount >= Data.Count)
        {
            BtnLeft.SetActive(true);
            BtnRight.SetActive(false);
        }
        else
        {
            BtnLeft.SetActive(true);
            BtnRight.SetActive(true);
        }

        int end = Math.Min(curIndex + showCount, DataList.Count);

        int i = curIndex;

        for (; i < end; ++i)
        {
            nodes[i - curIndex].Go.SetActive(true);
            nodes[i - curIndex].SetInfo(DataList[i]);
        }
        // Hides the nodes past the data end on a short last page. For the 7-item example at
        // curIndex 6, nodes 1 and 2 are hidden.
        for (; i < curIndex + showCount; ++i)
        {
            nodes[i - curIndex].Go.SetActive(false);
        }
    }
}
