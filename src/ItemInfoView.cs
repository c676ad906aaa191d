/*
 * Renders the detail panel for one item. ItemInfoModel carries the item model, the viewer's
 * occupation, a price, and the icon id shown next to that price. On Refresh, ItemInfoView writes
 * the name, quality-tinted backgrounds, type, usage and description texts, and the price into its
 * labels, and draws an embedded item icon.
 */
using UnityEngine;
using GameCore;
using System;
using ResourceLoad;
using System.Linq;

public class ItemInfoModel
{
    public ItemModel ItemModel;
    public int Occupation;
    public int ResourceId;
    public int Price;
}
// show item info
public class ItemInfoView : UIPoolListNode
{
    public ItemInfoModel Data
    {
        get
        {
            return m_data as ItemInfoModel;
        }
    }

    [UIComponent("NameLabel")]
    public UILabel NameLabel;
    [UIComponent("NameQualitySprite")]
    public UISprite NameQualitySprite;
    [UIComponent("QualitySprite2")]
    public UISprite QualitySprite2;
    [UIComponent("QualitySprite3")]
    public UISprite QualitySprite3;
    [UIComponent("ItemPos")]
    public Transform ItemPos;
    [UIComponent("QualityLabel")]
    public UILabel TypeDescLabel;
    [UIComponent("UsageLabel")]
    public UILabel UsageLabel;
    [UIComponent("ContentLabel")]
    public UILabel ContentLabel;
    [UIComponent("ExtraDescLabel")]
    public UILabel ExtraDescLabel;
    [UIComponent("ResourceTexture")]
    public UITexture ResourceTexture;
    [UIComponent("Sell")]
    public GameObject mPriceObject;
    [UIComponent("PriceLabel")]
    public UILabel PriceLabel;

    public ItemView ItemView;
    /// <summary>
    /// NGUI color tags put in front of the description; for gems the attribute color follows the
    /// description color and so overrides it.
    /// </summary>
    string mAttrColor = "[4273FF]";
    string mDescColor = "[5C788C]";    

    /// <summary>
    /// Places an ItemUnit instance under ItemPos with its collider off, so the icon takes no
    /// clicks, and sets its depth to 4.
    /// </summary>
    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        GameObject obj = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit");
        obj.transform.parent = ItemPos;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        ItemView = obj.GetComponent<ItemView>();
        ItemView.GetComponent<Collider>().enabled = false;
        ItemView.SetDepth(4);
    }

    public override void Refresh()
    {
        base.Refresh();
        var itemModel = Data.ItemModel;
        NameLabel.text = itemModel.Name;
        NameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", itemModel.Quality);
        QualitySprite2.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality3", itemModel.Quality);
        QualitySprite3.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality1", itemModel.Quality);
        TypeDescLabel.text = InventoryController.GetItemTypeById(itemModel.ID, Data.ItemModel.IsItemGroup, string.Empty);
        UsageLabel.text = InventoryController.GetItemUsageDesc(itemModel.ID, Data.ItemModel.IsItemGroup);
        if (ContentLabel != null)
        {
            var descString = mDescColor;
            if (itemModel.ItemType == ItemType.Gem)
            {
                descString += mAttrColor;
            }
            descString = descString + InventoryController.GetDesc(itemModel.ID, Data.ItemModel.IsItemGroup);
            // A "{0}" in the description is filled with the main attribute text of the
            // occupation's class; an unknown class falls back to attribute id 0.
            if (descString.Contains("{0}"))
            {
                var jDn = StaticDatar.G.m_NClass_dic.GetElement(Data.Occupation);
                var attId = jDn != null ? jDn.main_att_id : 0;
                descString = string.Format(descString, StaticDatar.G.m_NAttrDesc_dic.GetElement(attId).desc);
                ContentLabel.text = descString;
            }
            else
            {
                ContentLabel.text = descString;
            }
        }
        if (ExtraDescLabel != null)
        {
            ExtraDescLabel.text = InventoryController.GetExtraDesc(itemModel.ID, Data.ItemModel.IsItemGroup);
        }
        // The price row is hidden when the price is 0 or less.
        PriceLabel.text = Data.Price.ToString();
        mPriceObject.SetActive(Data.Price > 0);
        Single<TextureHandler>.Instance.LoadIconByPicID(Data.ResourceId, (Texture2D texture) =>
        {
            ResourceTexture.mainTexture = texture;
        });
        // The count text is cleared before the icon is initialized with the model.
        itemModel.CountMsg = string.Empty;
        ItemView.Initialize(itemModel);
    }
}
