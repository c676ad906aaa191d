/*
 * Shows one gem part node as a selected copy and an unselected copy, both filled from the same
 * GemPartNodeModel. Refresh calls the base first, then writes the icon and name into both copies
 * and activates whichever copy matches IsSelected. It also toggles the new-item and tag markers,
 * and shows a level-lock label instead of the part name when LockedLevel is non-empty. The
 * UIComponent attributes bind the fields to child objects, either by name or by hierarchy path.
 */
using System;
using UnityEngine;

public class GemPartNodeView : SelectableView
{
    [UIComponent("Select", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mSelectObject;

    [UIComponent("Unselect", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mUnselectObject;

    [UIComponent("SelectPartSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mSelectPartSprite;

    [UIComponent("SelectPartLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mSelectPartLabel;

    [UIComponent("UnselectPartSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mUnselectPartSprite;

    [UIComponent("UnselectPartLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mUnselectPartLabel;

    // 红点
    [UIComponent("Select/Notification", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mSelectNotificationObj;
    [UIComponent("Unselect/Notification", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mUnselectNotificationObj;

    [UIComponent("Select/TagUnit", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mSelectTagUnitObj;
    [UIComponent("Unselect/TagUnit", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mUnselectTagUnitObj;

    // 部位解锁
    [UIComponent("Select/LimitLv", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mSelectLimitObj;
    [UIComponent("Unselect/LimitLv", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mUnselectLimitObj;
    [UIComponent("Select/LimitLv/LvLimitLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mSelectLimitLabel;
    [UIComponent("Unselect/LimitLv/LvLimitLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mUnselectLimitLabel;

    public GemPartNodeView()
    {
    }

    /// <summary>
    /// The as cast yields null if the bound model is not a GemPartNodeModel, and Refresh reads Data
    /// without checking for that.
    /// </summary>
    public GemPartNodeModel Data
    {
        get
        {
            return m_data as GemPartNodeModel;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        mSelectPartSprite.spriteName = Data.ArmorPartIcon;
        mSelectPartLabel.text = Data.ArmorPartName;
        mUnselectPartSprite.spriteName = Data.ArmorPartIcon;
        mUnselectPartLabel.text = Data.ArmorPartName;
        // Exactly one of the two state roots is active, so the inactive copy's children stay
        // hidden whatever their own flags say.
        mSelectObject.SetActive(Data.IsSelected);
        mUnselectObject.SetActive(!Data.IsSelected);

        mSelectNotificationObj.SetActive(Data.ShowNew);
        mUnselectNotificationObj.SetActive(Data.ShowNew);

        // Only the tag objects are null-checked here; every other bound object is used directly.
        if(mSelectTagUnitObj != null)
        {
            mSelectTagUnitObj.SetActive(Data.ShowNotification);
        }
        if (mUnselectTagUnitObj != null)
        {
            mUnselectTagUnitObj.SetActive(Data.ShowNotification);
        }

        // A null or empty LockedLevel means unlocked. For example, "" hides both lock markers and
        // shows the part names, while any other string hides the names and shows the lock markers.
        bool unlocked = String.IsNullOrEmpty(Data.LockedLevel);
        mSelectLimitObj.SetActive(!unlocked);
        mUnselectLimitObj.SetActive(!unlocked);

        // The lock labels are written even when unlocked, but their parent lock objects are hidden
        // in that case.
        mSelectLimitLabel.text = Data.LockedLevel;
        mUnselectLimitLabel.text = Data.LockedLevel;

        mSelectPartLabel.gameObject.SetActive(unlocked);
        mUnselectPartLabel.gameObject.SetActive(unlocked);          
    }
}
