/*
 * Displays an ItemModel in a node: the first call builds an ItemUnit view under the node's
 * transform, scaled and centered, and every call then re-initializes that view with the model.
 */
using UnityEngine;
using GameCore;

public class ItemNode : Node
{
    private ItemView iv;
    public float scale = 0.75f;

    public override void SetInfo(object obj)
    {
        ItemModel model = obj as ItemModel;
        Debug.Log(">>>>>>>>>:ItemModel" + model.ID);
        if (iv == null)
        {
            iv = UIHandler.Instance.GetUnitInstance("ItemUnit").GetComponent<ItemView>();
            iv.CanOperate = false;
            iv.CachedTrans.parent = Trans;
            iv.CachedTrans.localScale = Vector3.one * scale;
            iv.CachedTrans.localPosition = Vector3.zero;
            // Lets drags on the gem background scroll an enclosing NGUI scroll view.
            iv.mGemBgObj.AddComponent<UIDragScrollView>();
            iv.SetDepth(5);
        }
        iv.Initialize(model);


    }

}
