/*
 * Displays one pooled-list row built from an ItemListModel, which bundles a title item, a nested
 * item list and a gift hint. Awake binds the tagged fields by name and creates the item group
 * node, and it has to run before Refresh. Refresh then fills the row from m_data: the name and
 * quality tints, the price, the nested pooled list and the hint label.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;

public class ItemListModel
{
    public ItemInfoModel TitleItem = new ItemInfoModel();
    public List<ItemModel> ItemList = new List<ItemModel>();
    public string GiftHint;
}

public class ItemListView : UIPoolListNode
{
    [UIComponent("NameLabel")]
    public UILabel NameLabel;
    [UIComponent("NameQualitySprite")]
    public UISprite NameQualitySprite;
    [UIComponent("QualitySprite2")]
    public UISprite QualitySprite2;
    [UIComponent("QualitySprite3")]
    public UISprite QualitySprite3;
    [UIComponent("ItemGroupNode")]
    private GameObject mItemGroupNodeObject;
    private ItemGroupNode mItemGroupNodeView;
    [UIComponent("DescLabel")]
    public UILabel DescLabel;
    [UIComponent("ScrollView")]
    public UIPoolList mItemPoolList;
    [UIComponent("Sell")]
    public GameObject mPriceObject;
    [UIComponent("PriceLabel")]
    public UILabel PriceLabel;
    [UIComponent("GiftHintLabel")]
    public UILabel GiftHintLabel;

    protected virtual void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // The group node component is attached and hidden at once, and Refresh never shows it or
        // fills it.
        mItemGroupNodeView = mItemGroupNodeObject.AddComponent<ItemGroupNode>();
        mItemGroupNodeView.gameObject.SetActive(false);
    }

    public ItemListModel Data { get { return m_data as ItemListModel; } }
    public override void Refresh()
    {
        base.Refresh();
        var titleItem = Data.TitleItem;
        // The name and quality come from the inner ItemModel, while the price comes from the
        // ItemInfoModel around it. Neither is checked for null, so a model without them throws
        // here.
        var itemModel = Data.TitleItem.ItemModel;
        var q = itemModel.Quality;

        NameLabel.text = itemModel.Name;
        // All three sprites take the same quality value, each through its own colour key. A
        // quality change therefore retints every sprite together.
        NameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", q);
        QualitySprite2.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality3", q);
        QualitySprite3.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality1", q);

        PriceLabel.text = Data.TitleItem.Price.ToString();

        // The nested list is rebuilt from Data.ItemList on every refresh, with the ResetToZero
        // scroll option.
        mItemPoolList.Initialize(Data.ItemList, UIPoolList.E_ScrollOption.ResetToZero);

        GiftHintLabel.text = Data.GiftHint;
    }
}
