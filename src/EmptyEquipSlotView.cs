using UnityEngine;
using GameCore;

/// <summary>
/// One equipment slot of a character: the item worn in that armour part, or the empty slot with
/// the part's name.
/// </summary>
public class EmptyEquipSlotView : View
{
    [UIComponent("ItemUnit")]
    public ItemView ItemView;
    [UIComponent("PartLabel", false)]
    private UILabel mPartLabel = null;

    public UserData UserInfo;
    private int mSlot;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public void SetInfo(int slot)
    {
        mSlot = slot;
    }

    public void Refresh()
    {
        EquipData equip = UserInfo != null && mSlot < UserInfo.EPos.Count ? UserInfo.EPos[mSlot] : null;
        bool worn = equip != null && equip.Data != null;
        ItemView.gameObject.SetActive(worn);
        if (worn)
        {
            ItemModel model = new ItemModel();
            model.SetInfo(equip, false);
            ItemView.Initialize(model);
        }
        if (mPartLabel != null)
        {
            mPartLabel.gameObject.SetActive(!worn);
            mPartLabel.text = StaticDatar.G.m_armorPart_dic.ContainsKey(mSlot) ? StaticDatar.G.m_armorPart_dic[mSlot].desc : string.Empty;
        }
    }
}
