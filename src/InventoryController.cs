using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;

/// <summary>
/// The bag: the items and runes the role holds as item models, sorted for the grid (best quality
/// first, then by id), and what the item pages read about any item id from the static data
/// (name, quality, descriptions, price, giftpack contents). Selling and using go to the server;
/// its reply is synced into the user data.
/// </summary>
public class InventoryController : Single<InventoryController>
{
    public List<ItemModel> ItemModelList = new List<ItemModel>();
    public List<ItemModel> RuneModelList = new List<ItemModel>();

    /// <summary>
    /// Rebuilds the item list from the role's item counts: resources and used-up items stay out.
    /// </summary>
    public void UpdateItemModel(Dictionary<string, int> items)
    {
        ItemModelList.Clear();
        foreach (KeyValuePair<string, int> kv in items)
        {
            int id;
            if (kv.Value <= 0 || !int.TryParse(kv.Key, out id) || GameInfo.GetItemModelType(id) != ItemModelType.Item)
            {
                continue;
            }
            ItemModelList.Add(new ItemModel(id, string.Empty, -1, kv.Value));
        }
        ItemModelList.Sort(CompareItemModel);
    }

    public void UpdateRuneModel(Dictionary<string, RuneData> runes)
    {
        RuneModelList.Clear();
        foreach (KeyValuePair<string, RuneData> kv in runes)
        {
            if (kv.Value == null || kv.Value.Data == null)
            {
                continue;
            }
            ItemModel model = new ItemModel();
            model.SetInfo(kv.Value);
            RuneModelList.Add(model);
        }
        RuneModelList.Sort(CompareItemModel);
    }

    static int CompareItemModel(ItemModel l, ItemModel r)
    {
        if (l.Quality != r.Quality)
        {
            return r.Quality - l.Quality;
        }
        if (l.ID != r.ID)
        {
            return l.ID - r.ID;
        }
        return r.Lv - l.Lv;
    }

    public void Releasse()
    {
        ItemModelList.Clear();
        RuneModelList.Clear();
    }

    public void RequestSellItem(int id, int num)
    {
        RequestItem(NetworkCmd.NC_MSG_SELL_ITEM, id, num);
    }

    public void RequestUseItem(int id, int num)
    {
        RequestItem(NetworkCmd.NC_MSG_USE_ITEM, id, num);
    }

    void RequestItem(NetworkCmd cmd, int id, int num)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("id", id.ToString());
        arg.AddParam("num", num.ToString());
        NetworkHandler.Instance.Request((uint)cmd, arg, (uint msgId, object msg) =>
        {
            Single<UIHandler>.Instance.ShowLastPage();
            GameInfo.SyncUserDataAndShow((msg as NetMsg).cache, true, string.Empty);
        });
    }

    /// <summary>
    /// Opens the info page of the model's kind (equipment, rune, title or item) on the given layer
    /// ("", "2", "3"), with the page argument that page reads.
    /// </summary>
    public void ShowItemInfoPage(ItemModel data, bool canOperate, bool showSources, string pageLayer, string uid, GameObjectCallBack callback, bool showCombine)
    {
        string operate = canOperate ? "canOperate" : string.Empty;
        string page;
        switch (data.ModelType)
        {
            case ItemModelType.Equip:
                page = string.Format("EquipInfoPage{0}&{1}&{2}&{3}&{4}", pageLayer, data.ID, data.UID, operate, uid);
                break;
            case ItemModelType.Rune:
                page = string.Format("RuneInfoPage{0}&{1}&{2}&{3}&{4}", pageLayer, data.ID, data.UID, operate,
                    Single<UIHandler>.Instance.CurrentPageName == "CharacterPage" ? "characterPos" : string.Empty);
                break;
            case ItemModelType.Title:
                page = string.Format("TitleInfoPage{0}&{1}", pageLayer, data.ID);
                break;
            default:
                page = string.Format("ItemInfoPage{0}&{1}&{2}&{3}&{4}&{5}&{6}&{7}", pageLayer, data.ID, data.Count,
                    data.IsItemGroup ? "ItemGroup" : string.Empty, operate, showSources ? "showBtnSources" : string.Empty,
                    uid, showCombine ? "haveCombineBtn" : string.Empty);
                break;
        }
        Single<UIHandler>.Instance.ShowPage(page, callback);
    }

    #region static data
    static JDitem Item(int id)
    {
        return StaticDatar.G.m_item_dic.ContainsKey(id) ? StaticDatar.G.m_item_dic[id] : null;
    }

    static JDitemGroupInfo ItemGroup(int id)
    {
        return StaticDatar.G.m_itemGroupInfo_dic.ContainsKey(id) ? StaticDatar.G.m_itemGroupInfo_dic[id] : null;
    }

    public static int GetQuality(int id, string uid = "")
    {
        switch (GameInfo.GetItemModelType(id))
        {
            case ItemModelType.Equip:
                return StaticDatar.G.m_equipList_dic[id].quality;
            case ItemModelType.Rune:
                return StaticDatar.G.m_runeList_dic[id].quality;
            case ItemModelType.Title:
                return StaticDatar.G.m_NTitle_dic[id].q;
        }
        if (Item(id) != null)
        {
            return Item(id).quality;
        }
        return ItemGroup(id) != null ? ItemGroup(id).qlv : 1;
    }

    public static string GetName(int id, string uid)
    {
        switch (GameInfo.GetItemModelType(id))
        {
            case ItemModelType.Equip:
                return StaticDatar.G.m_equipList_dic[id].name;
            case ItemModelType.Rune:
                return StaticDatar.G.m_runeList_dic[id].name;
            case ItemModelType.Title:
                return StaticDatar.G.m_NTitle_dic[id].name;
        }
        if (Item(id) != null)
        {
            return Item(id).name;
        }
        return ItemGroup(id) != null ? ItemGroup(id).name : string.Empty;
    }

    /// <summary>
    /// The name in its quality's colour (quality -1 takes the item's own); withLevel adds the
    /// level of the owned equipment or rune, as "+12".
    /// </summary>
    public static string GetQualityName(int id, int quality, string uid = "", bool withLevel = false)
    {
        if (quality < 0)
        {
            quality = GetQuality(id, uid);
        }
        string name = GetName(id, uid);
        if (withLevel && !string.IsNullOrEmpty(uid))
        {
            int lv = 0;
            if (GameInfo.GetItemModelType(id) == ItemModelType.Equip)
            {
                lv = GameInfo.UserInfo.GetEquipData(uid).lv;
            }
            else if (GameInfo.GetItemModelType(id) == ItemModelType.Rune)
            {
                lv = GameInfo.UserInfo.GetRuneData(uid).lv;
            }
            if (lv > 0)
            {
                name += " +" + lv;
            }
        }
        return Utility.QualityColorFonts(name, quality);
    }

    public static string GetRuneType(int quality)
    {
        return Localization.Get("RuneType" + quality);
    }

    public static string GetItemTypeById(int id, bool isItemGroup, string uid = "")
    {
        if (isItemGroup)
        {
            return Localization.Get("ItemTypeGroup");
        }
        switch (GameInfo.GetItemModelType(id))
        {
            case ItemModelType.Equip:
                EquipData equip = new EquipData();
                equip.id = id;
                return equip.GetEquipType();
            case ItemModelType.Rune:
                return Localization.Get("CharacterRune");
            case ItemModelType.Title:
                return Localization.Get("TitleTitle");
        }
        return Localization.Get("ItemType" + (int)GameInfo.GetItemType(id));
    }

    public static string GetDesc(int id, bool isItemGroup)
    {
        if (isItemGroup)
        {
            return ItemGroup(id) != null ? ItemGroup(id).des : string.Empty;
        }
        switch (GameInfo.GetItemModelType(id))
        {
            case ItemModelType.Equip:
                return StaticDatar.G.m_equipList_dic[id].des;
            case ItemModelType.Rune:
                return StaticDatar.G.m_runeList_dic[id].des;
        }
        return Item(id) != null ? Item(id).des : string.Empty;
    }

    public static string GetItemUsageDesc(int id, bool isItemGroup)
    {
        return !isItemGroup && Item(id) != null ? Item(id).usage : string.Empty;
    }

    public static string GetExtraDesc(int id, bool isItemGroup)
    {
        return !isItemGroup && Item(id) != null ? Item(id).extra : string.Empty;
    }

    /// <summary>
    /// What one piece sells for; equipment sells at its sell price, whether worn or not.
    /// </summary>
    public static int GetSellPrice(int id, bool isItemGroup = false)
    {
        if (isItemGroup)
        {
            return 0;
        }
        if (GameInfo.GetItemModelType(id) == ItemModelType.Equip)
        {
            return StaticDatar.G.m_equipList_dic[id].sell.a;
        }
        return Item(id) != null && Item(id).sell != null ? Item(id).sell.a : 0;
    }

    /// <summary>
    /// A rune sells at the price of its quality in the rune sell table; a rune not owned sells
    /// for nothing.
    /// </summary>
    public static int GetRuneSellPrice(RuneData rune)
    {
        if (rune == null || rune.IsEmpty || rune.Data == null)
        {
            return 0;
        }
        int quality = GetQuality(rune.id, rune.key);
        if (!StaticDatar.G.m_runeSell_dic.ContainsKey(quality) || StaticDatar.G.m_runeSell_dic[quality].item.Count == 0)
        {
            return 0;
        }
        return StaticDatar.G.m_runeSell_dic[quality].item[0].a;
    }

    public static bool CanBeUsed(int id)
    {
        return Item(id) != null && Item(id).use > 0;
    }

    public static bool CanCombine(int id)
    {
        JDgem gem = GemHelper.GetGemInfo(id);
        return gem != null && gem.CanCombine((int)GameInfo.GetCount(id));
    }

    public static GiftHintType GetGiftpackHintType(int id)
    {
        return GameInfo.IsGiftpack(id) ? (GiftHintType)StaticDatar.G.m_itemBox_dic[id].mode : GiftHintType.GetAll;
    }

    public static List<ItemModel> GiftpackContent(int id, bool occLimit)
    {
        List<ItemModel> list = new List<ItemModel>();
        if (GameInfo.IsGiftpack(id))
        {
            list.AddRange(BasicHelper.UnfoldItemModelList(StaticDatar.G.m_itemBox_dic[id].item, occLimit));
        }
        return list;
    }

    /// <summary>
    /// One entry of a reward list as item models: an item group row shows as one model, a group
    /// of choices unfolds into its members (with occLimit, only equipment the role's class can
    /// wear), anything else is the item itself with the entry's count.
    /// </summary>
    public static List<ItemModel> ItemGroupContent(ItemGroupInfo info, bool occLimit = true)
    {
        List<ItemModel> list = new List<ItemModel>();
        if (ItemGroup(info.key) == null && StaticDatar.G.m_itemGroup_dic.ContainsKey(info.key))
        {
            foreach (ItemGroupInfo member in StaticDatar.G.m_itemGroup_dic[info.key].Coll)
            {
                if (occLimit && StaticDatar.G.m_equipList_dic.ContainsKey(member.key)
                    && !StaticDatar.G.m_equipList_dic[member.key].CanEquip(GameInfo.UserInfo.Occupation))
                {
                    continue;
                }
                list.AddRange(ItemGroupContent(member, occLimit));
            }
            return list;
        }
        ItemModel model = new ItemModel();
        model.SetInfo(info);
        list.Add(model);
        return list;
    }
    #endregion
}
