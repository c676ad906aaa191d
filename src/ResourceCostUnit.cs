/*
 * List node that displays a ResourceCostModel. Awake binds its labels and texture by name. Refresh
 * shows the optional header, loads the resource icon asynchronously and prints the price in one
 * colour when affordable and another when not.
 */
using UnityEngine;

public class ResourceCostUnit : UIPoolListNode
{
    [UIComponentAttribute("CostHeadLabel", false)]
    private UILabel mCostHeadLabel;

    [UIComponentAttribute("ResourceTexture", UIComponentAttribute.E_KeyType.Name, true)]
    private UITexture mResourceTexture;

    [UIComponentAttribute("PriceLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mPriceLabel;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public ResourceCostModel Data
    {
        get
        {
            return m_data as ResourceCostModel;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        // The header label may be absent from the node, so it is filled only when bound.
        if (mCostHeadLabel != null)
        {
            mCostHeadLabel.text = Data.HeadMsg;
        }
        ResourceLoad.TextureHandler.Instance.LoadIconByPicID(Data.ResourceId, texture => { mResourceTexture.mainTexture = texture; });
        // The bracketed hex prefix is a colour tag the label applies to the price text.
        mPriceLabel.text = (Data.IsEnough ? "[FFC115]" : "[FF1919]") + Data.Price;
    }
}
