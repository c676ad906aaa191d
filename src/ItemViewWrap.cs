/*
 * Creates one ItemView unit under this node on first use, at the given scale and with drag-scroll
 * support, and forwards every SetInfo object to it.
 */
using GameCore;
using UnityEngine;

public class ItemViewWrap : Node
{
    ItemView iv;
    public float scale = 0.9f;

    public override void SetInfo(object obj)
    {
        Go.SetActive(true);

        if (iv == null)
        {
            GameObject go = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp", transform, Vector3.one * scale);
            iv = go.GetComponent<ItemView>();
            go.AddComponent<UIDragScrollView>();
        }
        iv.Initialize(obj);
    }
}
