/*
 * Shows one reward item, creating an item unit under Root on first use and reusing it later.
 * UIDragScrollView lets drags on the item scroll the enclosing scroll view.
 */
using UnityEngine;
using GameCore;

public class DyAwardNode : Node
{
    public Transform Root;
    private ItemView item;
    public override void SetInfo(object o)
    {
        ItemModel m = o as ItemModel;
        if (item == null)
        {
            GameObject go = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp", Root, Vector3.one);
            go.AddComponent<UIDragScrollView>();
            item = go.GetComponent<ItemView>();
            item.CachedTrans.localPosition = Vector3.zero;
        }
        item.Initialize(m);
    }
}
