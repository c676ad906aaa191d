/*
 * A training tab button. On each Refresh it tints its icon white when selected or gray when not,
 * and it styles the tab label with one of two gradient LabelModel presets.
 */
using GameCore;
using UnityEngine;

public class TrainMenuNode : TabView
{
    #region UI组件列表
    /// <summary>
    /// 图标
    /// </summary>
    [UIComponent("IconSprite", UIComponentAttribute.E_KeyType.Name)]
    public UISprite IconSprite;
    #endregion

    #region 字体颜色
    private Color mFontGrayColor = new Color(0.5f, 0.5f, 0.5f);
    private Color mTextureGrayColor = new Color(0.706f, 0.706f, 0.706f);
    /// <summary>
    /// These presets belong to each node, and their Text is overwritten with the tab name on every
    /// Refresh before being applied, so the empty text set here is always replaced.
    /// </summary>
    private LabelModel mSelectFont = new LabelModel 
    { 
        IsGradient = true, 
        TopColor = new Color(1, 0.9725f, 0), 
        BottomColor = Color.white,
        Tint = Color.white,
        Text = string.Empty,
    };
    private LabelModel mUnselectFont = new LabelModel
    {
        IsGradient = true,
        TopColor = new Color(0.2588f, 0.22353f, 0.00784f),
        BottomColor = new Color(0.561f, 0.5294f, 0.2159f),
        Tint = Color.white,
        Text = string.Empty,
    };
    #endregion

    #region 方法
    public override void Refresh()
    {
        base.Refresh();
        IconSprite.color = (TabModel.IsSelected) ? Color.white : mTextureGrayColor;
        IconSprite.MakePixelPerfect();

        TabName.applyGradient = TabModel.IsSelected;
        mSelectFont.Text = TabModel.TabName;
        mUnselectFont.Text = TabModel.TabName;
        BasicHelper.SyncLabel(TabName, (TabModel.IsSelected) ? mSelectFont : mUnselectFont);
    }
    #endregion
}
