/*
 * Pool-list node that shows its ItemModel through an ItemView child named "ItemUnit". Awake reuses
 * that child if it exists, or clones a unit prefab chosen by WithOp and centres it under this
 * node. Refresh passes the data to the ItemView before running the base refresh.
 */
using System;
using GameCore;
using UnityEngine;

public class ScaleItemView : UIPoolListNode
{
    public bool WithOp = false;

    private ItemView mItemUnit;
    public ItemView ItemUnit
    {
        get
        {
            // Looked up lazily, so callers get the child even if the field has not been set yet.
            if (mItemUnit == null)
            {
                Transform tf = this.transform.FindChild("ItemUnit");
                if (tf != null)
                    mItemUnit = tf.GetComponent<ItemView>();
            }
            return mItemUnit;
        }
    }

    public ItemModel Data
    {
        get { return m_data as ItemModel; }
    }

    private void Awake()
	{
        UIComponentAttribute.InitComponents(gameObject, this);
        Transform tf = this.transform.FindChild("ItemUnit");
        if (tf != null)
        {
            mItemUnit = tf.GetComponent<ItemView>();
        }
        else
        {
            GameObject go;
            if(WithOp)
                go = UnityEngine.Object.Instantiate<GameObject>(Single<UIHandler>.Instance.GetUnit("ItemUnit"));
            else
                go = UnityEngine.Object.Instantiate<GameObject>(Single<UIHandler>.Instance.GetUnit("ItemUnitWithoutOp"));

            go.name = "ItemUnit";
            go.transform.parent = transform;
            // Scale, position and rotation are reset so the clone sits exactly on this node.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;

            mItemUnit = go.GetComponent<ItemView>();
        }
	}

    public void OnClick()
    {
        mItemUnit.SelfClick();
    }

    public override void Refresh()
    {
        ItemUnit.Initialize(Data);

        base.Refresh();
    }
}
