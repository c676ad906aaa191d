/*
 * Shows one entry of the function access list. Refresh fills the icon, title and description from
 * a FunctionAccessNodeModel, then checks the player against the open rules for its FunctionId. It
 * shows either the jump button or the mask and close hint, and the button opens the page with that
 * FunctionId.
 */
using UnityEngine;
using GameCore;

public class FunctionAccessNodeModel
{
    public string Icon;
    public string Title;
    public string Description;
    public int FunctionId;
}

public class FunctionAccessNode: UIPoolListNode
{
    [UIComponent("icon")]
    private UISprite mIcon;

    [UIComponent("title")]
    private UILabel mTitle;

    [UIComponent("info")]
    private UILabel mInfo;

    [UIComponent("Button")]
    private GameObject mButtonObj;

    [UIComponent("mask")]
    private GameObject mMaskObj;

    [UIComponent("CloseLabel")]
    private GameObject mCloseHintObj;

    private void Awake()
    {
        // The fields must be bound before mButtonObj is used for the click hook.
        UIComponentAttribute.InitComponents(this.gameObject, this);
        UIEventListener.Get(mButtonObj).onClick = OnJump;
    }

    public FunctionAccessNodeModel Data
    {
        get { return m_data as FunctionAccessNodeModel; }
    }

    public override void Refresh()
    {
        AtlasBank.Instance.SetSprite(mIcon, Data.Icon, AtlasBank.ATALSTYPE.COMMON1);
        mTitle.text = Data.Title;
        mInfo.text = Data.Description;
        var pageRight = StaticDatar.G.m_SystemOpen_dic.GetElement(Data.FunctionId);
        bool canAccess = CanAccess(pageRight);
        // Locked entries show the mask and hint and hide the button, so OnJump fires only for
        // accessible entries.
        mMaskObj.SetActive(!canAccess);
        mButtonObj.SetActive(canAccess);
        mCloseHintObj.SetActive(!canAccess);
    }

    private bool CanAccess(JDSystemOpen pageRight)
    {
        // Each value is 0 when the player meets that requirement and the required value otherwise;
        // for example, level 20 against lv 30 gives 30.
        int lvOpen = GameInfo.UserInfo.Level < pageRight.lv ? pageRight.lv : 0;
        int vipOpen = GameInfo.UserInfo.Vip < pageRight.vip ? pageRight.vip : 0;
        int topLvOpen = Single<RiskState>.Instance.TopPassStageID < pageRight.gkid ? pageRight.gkid : 0;
        if (pageRight.condition == 0)
        {
            //任意打开式
            return lvOpen == 0 || vipOpen == 0 || topLvOpen == 0;
        }
        //全打开式
        return lvOpen == 0 && vipOpen == 0 && topLvOpen == 0;
    }

    private void OnJump(GameObject go)
    {
        Single<UIHandler>.Instance.ShowPage(Data.FunctionId, string.Empty);
    }
}
