/*
 * Pooled list node that draws one difficulty button from its model: label text, a tinted
 * background with gray label gradient when the button can't be selected, and the selection marker.
 */
using UnityEngine;

public class WorldTreeDifficultyBtnView : UIPoolListNode
{
    [UIComponent("BgSprite")]
    private UISprite BgSprite;
    [UIComponent("DiffLabel")]
    private UILabel DiffLabel;
    [UIComponent("SelectSprite")]
    private UISprite SelectSprite;

    private Color mGrayBgColor = new Color(0, 1f, 1f);

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public WorldTreeDifficultyBtnModel Data
    {
        get { return m_data as WorldTreeDifficultyBtnModel; }
    }

    /// <summary>
    /// Expects m_data to hold a WorldTreeDifficultyBtnModel, since Data is read here without a null
    /// check.
    /// </summary>
    public override void Refresh()
    {
        DiffLabel.text = Data.TabName;

        if (!Data.Selectable)
        {
            BgSprite.color = mGrayBgColor;
            DiffLabel.gradientTop = Color.gray;
        }
        else
        {
            BgSprite.color = Color.white;
            DiffLabel.gradientTop = Data.Color;
        }

        SelectSprite.gameObject.SetActive(Data.IsSelected);
    }
}
