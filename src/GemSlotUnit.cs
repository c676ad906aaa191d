/*
 * One gem slot of the gem page: the gem in it (icon, name, level) or the level that unlocks it,
 * the slot's type mark and colour, the selection frame and the red dot. PlayPlugEffect plays the
 * effect of a gem going in.
 */
using UnityEngine;

/// <summary>
/// Plain data read by GemSlotUnit.Refresh; IsSelected comes from SelectableModel.
/// </summary>
public class GemSlotModel : SelectableModel
{
    public int GemId;
    public string GemIcon;
    public bool IsLocked;
    public int Level;
    public int LimitLevel;
    public string Name;
    public string TypeSprite;
    public Color TypeColor;
    public bool ShowNotification;
}

public class GemSlotUnit : SelectableView
{
    [UIComponent("IconSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mIconSprite;
    [UIComponent("NameLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mNameLabel;
    [UIComponent("Level", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLevelObject;
    [UIComponent("Level/LevelLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mLevelLabel;
    [UIComponent("Lock", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLockObject;
    [UIComponent("Lock/LimitLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mLimitLabel;
    [UIComponent("TypeSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mTypeSprite;
    [UIComponent("Select", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mSelectObject;
    [UIComponent("Notification", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mNotificationObject;
    [UIComponent("PlugEffect", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mPlugEffect;

    public GemSlotModel Data
    {
        // Null when m_data holds another model type.
        get { return m_data as GemSlotModel; }
    }

    public GameObject LevelObject
    {
        get { return mLevelObject; }
    }

    /// <summary>
    /// Rewrites every part of the slot from Data on each call, so it can simply be called again
    /// after the model changes.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        // A null or empty GemIcon hides the icon sprite.
        mIconSprite.gameObject.SetActive(!string.IsNullOrEmpty(Data.GemIcon));
        mIconSprite.spriteName = Data.GemIcon;
        mNameLabel.text = Data.Name;
        // A Level of 0 or below hides the level mark; the label text is still set, e.g. "Lv0".
        mLevelObject.SetActive(Data.Level > 0);
        mLevelLabel.text = "Lv" + Data.Level;
        mLockObject.SetActive(Data.IsLocked);
        // A LimitLevel of 0 or below blanks the unlock label; 12 shows "Lv12".
        mLimitLabel.text = Data.LimitLevel > 0 ? "Lv" + Data.LimitLevel : string.Empty;
        mTypeSprite.spriteName = Data.TypeSprite;
        mTypeSprite.color = Data.TypeColor;
        // The selection frame follows IsSelected from the base model.
        mSelectObject.SetActive(Data.IsSelected);
        mNotificationObject.SetActive(Data.ShowNotification);
    }

    public void PlayPlugEffect()
    {
        // Deactivating first turns the next line into a real activation even when the effect is
        // still active from an earlier plug, so its enable-time behaviour runs again.
        mPlugEffect.SetActive(false);
        mPlugEffect.SetActive(true);
    }
}
