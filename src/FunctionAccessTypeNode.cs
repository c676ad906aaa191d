/*
 * Draws one type tab with its sub tab grid. On click it sends its ID as FuncTabClick, which the
 * page turns into the first sub tab of that type.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class FunctionAccessTypeNodeModel
{
    public int ID;
    public bool IsSelected;
    public string Name;

    public List<FunctionAccessTypeSubModel> SubList = new List<FunctionAccessTypeSubModel>();
}

public class FunctionAccessTypeNode : UIPoolListNode
{
    [UIComponent("BtnLabel")]
    private UILabel mTypeName;

    [UIComponent("BgSprite")]
    private UISprite mBgSprite;

    [UIComponent("grid")]
    private UINodeList mGridList;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }

    public FunctionAccessTypeNodeModel Data
    {
        get { return m_data as FunctionAccessTypeNodeModel; }
    }

    public override void Refresh()
    {
        // Type tabs use the shared list colours, while the label stays white in both states.
        mBgSprite.color = Data.IsSelected ? GameCore.Utility.ListSelectColor : GameCore.Utility.ListUnselectColor;
        mTypeName.color = Color.white;
        mTypeName.text = Data.Name;
        
        // SubList is filled only for the selected type, so unselected types show an empty grid.
        mGridList.Initialize(Data.SubList);
    }

    protected override void OnClick()
    {
        base.OnClick();
        Single<EventManager>.Instance.SendEvent("FuncTabClick", Data.ID);
    }
}
