using UnityEngine;
using GameCore;

/// <summary>
/// A cell of the bag grid: an item unit made in the cell, showing the cell's item model. A touch
/// is told to the bag page (InventoryItemClick), which decides what it does.
/// </summary>
public class InventoryItemView : UIPoolListNode
{
    public ItemView ItemUnit;

    void Awake()
    {
        ItemUnit = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), transform, 3, Components) as ItemView;
        EventDelegate.Set(ItemUnit.m_onClick, delegate { Single<EventManager>.Instance.SendEvent<ItemModel>("InventoryItemClick", ItemUnit.Data); });
    }

    public override void Refresh()
    {
        base.Refresh();
        ItemUnit.Initialize(m_data as ItemModel);
    }
}
