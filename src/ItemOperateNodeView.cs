/*
 * Binds one pooled list row to an ItemOperateNodeModel: Awake finds the child components and
 * builds the item unit once, and each Refresh, after the base node's, pushes the row's item,
 * button model and hint into those same parts.
 */
using UnityEngine;
using GameCore;

/// <summary>
/// Shows an ItemOperateNodeModel: an item unit made at ItemPos, the operation button and the hint.
/// </summary>
public class ItemOperateNodeView : UIPoolListNode
{
    [UIComponent("ItemPos")]
    private Transform mItemPos = null;
    [UIComponent("OpBtn")]
    public BtnView OpBtn;
    [UIComponent("HintLabel", false)]
    private UILabel mHintLabel = null;

    public ItemView ItemUnit;

    public ItemOperateNodeModel Data
    {
        get { return m_data as ItemOperateNodeModel; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // Runs after InitComponents, since mItemPos must be found before the unit can be parented
        // to it.
        ItemUnit = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), mItemPos, 3, Components) as ItemView;
    }

    public override void Refresh()
    {
        base.Refresh();
        // Requires m_data to be an ItemOperateNodeModel, because Data is an as-cast that yields
        // null otherwise.
        ItemUnit.Initialize(Data.ItemModel);
        OpBtn.Initialize(Data.BtnModel);
        // HintLabel is looked up as optional, so rows without one skip the hint.
        if (mHintLabel != null)
        {
            mHintLabel.text = Data.Hint;
        }
    }
}
