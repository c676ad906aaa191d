/*
 * Extends the effect node with a colour: after the base refresh, DotSprite is tinted with the
 * data's DotColor whenever the sprite was bound.
 */
using UnityEngine;
using GameCore;
public class DotEffectNodeModel:EffectNodeModel
{
    public Color DotColor;
}

public class DotEffectNode :EffectNode
{
    [UIComponentAttribute("DotSprite")]
    public UISprite DotSprite;
 
    public DotEffectNodeModel DotData
    {
        get { return m_data as DotEffectNodeModel; }
    }

    public override void Refresh()
    {
        base.Refresh();
        if(DotSprite!=null)
        DotSprite.color = DotData.DotColor;
    }
    
}
