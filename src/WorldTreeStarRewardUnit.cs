/*
 * A pooled list node that renders a WorldTreeStarRewardModel. Refresh toggles the background, sets
 * the star count text and fills the grid list with the reward items.
 */
using UnityEngine;
using GameCore;

public class WorldTreeStarRewardUnit : UIPoolListNode 
{
    [UIComponent("BgSprite")]
    private UISprite mBgSprite;

    [UIComponent("StarCountLabel")]
    private UILabel mStarCountLabel;

    [UIComponent("GridList")]
    private UINodeList mNodeList;

    [UIComponent("ScaleItemUnit")]
    private GameObject mScaleItemUnitObj;

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // Ensures the item template has a ScaleItemView, disables interaction on its item unit,
        // then hides the template.
        NGUITools.AddMissingComponent<ScaleItemView>(mScaleItemUnitObj);
        mScaleItemUnitObj.GetComponent<ScaleItemView>().ItemUnit.CanOperate = false;
        mScaleItemUnitObj.SetActive(false);
    }
    public WorldTreeStarRewardModel Data
    {
        get
        {
            return m_data as WorldTreeStarRewardModel;
        }
    }
    public override void Refresh()
    {
        mBgSprite.gameObject.SetActive(Data.ShowBg);
        mStarCountLabel.text = Data.StarCount;
        mNodeList.Initialize(Data.RewardList);
    }
}
