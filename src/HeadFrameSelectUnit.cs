/*
 * One pooled row of the head-frame list, bound from the hierarchy in Awake. Refresh paints the
 * background in the list selection color when selected and greys the frame and name when the frame
 * is locked.
 */
using UnityEngine;

public class HeadFrameSelectUnit :UIPoolListNode
{
    [UIComponent(name = "BgSprite")]
    protected UISprite mBgSprite;
    [UIComponent(name = "FrameSprite")]
    protected UISprite mFrameSprite;
    [UIComponent(name = "NameLabel")]
    protected UILabel mNameLabel;
    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject,this);
    }
    public HeadFrameSelectModel Data
    {
        get { return m_data as HeadFrameSelectModel; }
    }
    public override void Refresh()
    {
        mBgSprite.color=Data.IsSelect?GameCore.Utility.ListSelectColor:GameCore.Utility.ListInvalidSelectColor;
        mFrameSprite.spriteName=Data.Frame;
        mFrameSprite.color=Data.IsEnable?Color.white:Color.gray;
        mNameLabel.text=Data.Name;
        mNameLabel.color=Data.IsEnable?Color.white:Color.gray;
    }
}
