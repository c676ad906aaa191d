using UnityEngine;

/// <summary>
/// An effect row that also shows the effect's maximum, when the row has one.
/// </summary>
public class EquipEffectNode : EffectNode
{
    [UIComponent("MaxHeadLabel", false)]
    public UILabel mMaxHeadLabel;
    [UIComponent("MaxValueLabel", false)]
    public UILabel mMaxValueLabel;

    public override void Refresh()
    {
        base.Refresh();
        EquipEffectNodeModel data = m_data as EquipEffectNodeModel;
        if (data == null)
        {
            return;
        }
        if (mMaxHeadLabel != null)
        {
            mMaxHeadLabel.text = data.MaxHead;
        }
        if (mMaxValueLabel != null)
        {
            mMaxValueLabel.text = data.MaxValue;
        }
    }
}
