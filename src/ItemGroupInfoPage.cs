using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// A preview of what a reward may hold: a title in the reward's quality colour, a hint on how it
/// gives (all of them, one at random...), and an item unit for each item. A touch closes it.
/// </summary>
public class ItemGroupInfoPage : View
{
    [UIComponent("TitleLabel")]
    private UILabel mTitleLabel = null;
    [UIComponent("HintLabel")]
    private UILabel mHintLabel = null;
    [UIComponent("Grid")]
    private UIGrid mGrid = null;

    private List<ItemView> mItemViews = new List<ItemView>();

    public override bool FullScreen
    {
        get { return false; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        UIEventListener.Get(gameObject).onClick = delegate { Single<UIHandler>.Instance.ShowLastPage(); };
    }

    /// <summary>
    /// The contents of a giftpack, or of an item group, by id.
    /// </summary>
    public void SetInfo(int id, string title, string hint, int quality)
    {
        List<ItemModel> items = GameInfo.IsGiftpack(id) ? InventoryController.GiftpackContent(id, true)
            : InventoryController.ItemGroupContent(new ItemGroupInfo { key = id, num = 1 }, true);
        SetInfo(items, title, hint, quality);
    }

    public void SetInfo(List<ItemModel> items, string title, string hint, int quality)
    {
        mTitleLabel.text = Utility.QualityColorFonts(title, quality);
        mHintLabel.text = hint;
        GetPage.ShowItems(this, mItemViews, mGrid, items);
    }
}
