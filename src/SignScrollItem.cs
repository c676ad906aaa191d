/*
 * Shows one item in a scroll list by creating a single item unit under root on first use, making
 * it drag the scroll view, and re-initialising it with each model passed in.
 */
using UnityEngine;
using GameCore;

public class SignScrollItem : Node
{
    public Transform root;
    private ItemView item;
    public override void SetInfo(object obj)
    {
        ItemModel im = obj as ItemModel;
        if(this.item == null)
        {
            GameObject unit = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
            unit.transform.parent = root;
            unit.transform.localPosition = Vector3.zero;
            // Added so that dragging on the item scrolls the parent list.
            unit.AddComponent<UIDragScrollView>();
            this.item = unit.GetComponent<ItemView>();
        }
        this.item.Initialize(im);
        this.item.CachedTrans.localScale = Vector3.one;
        this.item.CachedTrans.localPosition = Vector3.zero;
        
    }
}
