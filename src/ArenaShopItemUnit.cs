/*
 * Gives arena shop entries their rank limit display. The model maps its Limit key to a rank entry
 * to produce a sprite name and a localized hint. The unit binds its widgets, then reuses a nested
 * ShopItemUnit or instantiates one. Refresh writes the rank fields and hands the same data to that
 * nested view.
 */
using UnityEngine;
using GameCore;

public class ArenaShopItemModel : ShopItemModel
{
    /// <summary>
    /// Formats the rank tier as two digits: duanwei 5 gives "lv05". An unknown Limit gives "lv01".
    /// </summary>
    public string RankSprite
    {
        get
        {
            var rank = StaticDatar.G.m_arenaRank_dic.ContainsKey(Limit) ? StaticDatar.G.m_arenaRank_dic[Limit] : null;
            return (rank != null) ? string.Format("lv{0:D2}", rank.duanwei) : "lv01";
        }
    }

    /// <summary>
    /// An unknown Limit falls back to the last rank in m_arenaRank_list for the hint text.
    /// </summary>
    public string Hint
    {
        get
        {
            var rank = StaticDatar.G.m_arenaRank_dic.ContainsKey(Limit) ? StaticDatar.G.m_arenaRank_dic[Limit] : null;
            if (rank == null)
            {
                rank = StaticDatar.G.m_arenaRank_list[StaticDatar.G.m_arenaRank_list.Count - 1];
            }
            return Localization.Format("ArenaShopLimitHint", rank.name);
        }
    }

}

public class ArenaShopItemUnit : ShopItemUnit
{
    [UIComponent("RankSprite", UIComponentAttribute.E_KeyType.Name, true)]
    public UISprite RankSprite;
    [UIComponent("HintLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel HintLabel;
    [UIComponent("ShopItemPos", UIComponentAttribute.E_KeyType.Name, true)]
    public Transform ShopItemPos;

    #region Fields
    private ShopItemUnit mShopItemView;
    #endregion

    #region Properties
    public ArenaShopItemModel ArenaItemData
    {
        get
        {
            return m_data as ArenaShopItemModel;
        }
    }
    #endregion

    #region MonoBehaviour methods
    /// <summary>
    /// InitComponents must run first, because the instantiate branch parents the new item under the
    /// bound ShopItemPos.
    /// </summary>
    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        var shopItem = transform.FindChild("ShopItemPos/ShopItemUnit");
        if (shopItem != null)
        {
            mShopItemView = shopItem.GetComponent<ShopItemUnit>();
        }
        else
        {
            GameObject shopItemObj = GameObject.Instantiate(Single<UIHandler>.Instance.GetUnit("ShopItemUnit")) as GameObject;
            shopItemObj.name = "ShopItemUnit";
            shopItemObj.transform.parent = ShopItemPos;
            shopItemObj.transform.localScale = Vector3.one;
            shopItemObj.transform.localPosition = Vector3.zero;
            shopItemObj.transform.localRotation = Quaternion.identity;
            mShopItemView = shopItemObj.GetComponent<ShopItemUnit>();
        }
    }
    #endregion

    /// <summary>
    /// Relies on Awake having set mShopItemView.
    /// </summary>
    public override void Refresh()
    {
        RankSprite.spriteName = ArenaItemData.RankSprite;
        HintLabel.text = ArenaItemData.Hint;
        mShopItemView.Initialize(Data);
    }
}
