/*
 * The model adds a category name, an attribute id and two display flags to an effect bar's data.
 * Refresh first draws the base bar. It then shows the attribute panel when ShowAttr is set, and
 * the category row only when Category is non-empty. When ReachMax is set, it shows Value in the
 * max label together with its hint and hides the normal value label. The max labels are optional
 * and null-checked.
 */
using UnityEngine;

public class CharacterEffectModel : EffectNodeModel
{
    /// <summary>
    /// 属性因子名字
    /// </summary>
    public string Category = string.Empty;

    /// <summary>
    /// 对应属性id
    /// </summary>
    public int CategoryId;

    /// <summary>
    /// 显示属性板
    /// </summary>
    public bool ShowAttr;

    /// <summary>
    /// 显示最大值
    /// </summary>
    public bool ReachMax;
}

/// <summary>
/// 角色进化 - 属性效果条
/// </summary>
public class CharacterEffectNode : EffectNode
{
    #region 组件

    /// <summary>
    /// 因子命名
    /// </summary>
    [UIComponent("Category")]
    private GameObject mCategoryObj;

    /// <summary>
    /// 因子名字
    /// </summary>
    [UIComponent("CategoryLabel")]
    private UILabel mCategoryLabel;

    /// <summary>
    /// 属性节点
    /// </summary>
    [UIComponent("Attribute")]
    private GameObject mAttributeObj;

    /// <summary>
    /// 上限值
    /// </summary>
    [UIComponent("MaxValueLabel")]
    private UILabel mMaxValueLabel;

    /// <summary>
    /// 上限提示
    /// </summary>
    [UIComponent("MaxHintLabel")]
    private UILabel mMaxHintLabel;

    #endregion

    /// <summary>
    /// An as-cast of m_data: it yields null for data of any other type, and Refresh would then
    /// throw when reading Effect.
    /// </summary>
    public CharacterEffectModel Effect { get { return m_data as CharacterEffectModel; } }

    public override void Refresh()
    {

        // The base refresh runs first, so the visibility set below overrides whatever it sets.
        base.Refresh();

        mAttributeObj.SetActive(Effect.ShowAttr);

        mCategoryObj.SetActive(!string.IsNullOrEmpty(Effect.Category));
        mCategoryLabel.text = Effect.Category;

        // At the cap, Value moves to the max label, and the normal value label is hidden below so
        // only one of them shows.
        if (mMaxValueLabel != null)
        {
            mMaxValueLabel.text = Effect.Value;
            mMaxValueLabel.gameObject.SetActive(Effect.ReachMax);
        }

        if (mMaxHintLabel != null)
        {
            mMaxHintLabel.gameObject.SetActive(Effect.ReachMax);
        }

        if (mValueLabel != null)
        {
            mValueLabel.gameObject.SetActive(!Effect.ReachMax);
        }
    }
}
