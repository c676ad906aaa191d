/*
 * Draws one sub tab, white when selected and gray otherwise. On click it sends its ID as
 * FuncSubTabClick, which the page uses to switch tabs and rebuild.
 */
using UnityEngine;
using GameCore;

public class FunctionAccessTypeSubModel
{
    public int ID;
    public bool IsSelected;
    public string Name;
}

public class FunctionAccessSubNode: UIPoolListNode
{
    [UIComponent("Name")]
    private UILabel mName;

    [UIComponent("sprite")]
    private UISprite mBgSprite;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }

    public FunctionAccessTypeSubModel Data
    {
        get { return m_data as FunctionAccessTypeSubModel; }
    }

    public override void Refresh()
    {
        // The selection state comes from the page's rebuild, not from this click.
        mBgSprite.color = Data.IsSelected ? Color.white : Color.gray;
        mName.color = Data.IsSelected ? Color.white : Color.gray;
        mName.text = Data.Name;
    }

    protected override void OnClick()
    {
        base.OnClick();
        Single<EventManager>.Instance.SendEvent("FuncSubTabClick", Data.ID);
    }
}
