/*
 * A pooled list row showing one honor rank's texture, name and effect text. The texture arrives
 * through a load callback, so the image can appear after the labels are set.
 */
using System;
using UnityEngine;
using GameCore;

public class HonorAttrEffectModel
{
    public int Rank;
    public string RankName;
    public string Effect;

}


public class HonorAttrEffectNode : UIPoolListNode
{
    [UIComponent(name ="Texture")]
    protected UITexture mRankTexture;
    [UIComponent(name ="RankLabel")]
    protected UILabel mRankLabel;
    [UIComponent(name ="EffectLabel")]
    protected UILabel mEffectLabel;
    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject,this);
    }
    public HonorAttrEffectModel Data
    {
        get { return m_data as HonorAttrEffectModel; }
    }
    public override void Refresh()
    {
        Single<ResourceLoad.TextureHandler>.Instance.LoadHonorRank(Data.Rank, (texture)=>{mRankTexture.mainTexture=texture; });
        mRankLabel.text=Data.RankName;
        mEffectLabel.text=Data.Effect;
    }
}
