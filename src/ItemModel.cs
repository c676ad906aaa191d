/*
 * Builds the display state of one grid cell for an item, resource, equipment piece, rune, title or
 * item group. Initialize does most of the work. It resets the per-item fields and asks GameInfo
 * for the model type, item type and count. It then fills icon, quality, level and Data from the
 * StaticDatar tables for that model type, and derives Name from the final quality. The SetInfo
 * overloads take id and key from a server or table record, run Initialize or set fields directly,
 * then overwrite level or count with the record's own values. Initialize reaches UpdateArrow for
 * equipment, and UpdateArrow reads ShouldCompare, so that flag must be set first.
 */
using System.Collections.Generic;

/// <summary>
/// 使用在物品栏,角色身上，商店等一些对物品(物品/装备/符文)的需要以列表(网格)形式获取的地方
/// </summary>
public class ItemModel
{
    /// <summary>
    /// Starts at -1 so a freshly constructed model reports IsEmpty until an id is assigned.
    /// </summary>
    public int ID = -1; 
    public int Index;
    public string UID;
    public string IconName = string.Empty;

    public int Lv;

    public int Count;

    /// <summary>
    /// 序名
    /// </summary>
    public string Name = string.Empty;

    /// <summary>
    /// Text of the count badge; Initialize clears it for equipment, runes and titles, and for items
    /// or resources whose count is 0.
    /// </summary>
    public string CountMsg = string.Empty;

    public int StarCount;

    public int Quality = 1;

    public bool IsAdv = false;

    /// <summary>
    /// 为 true 时物品以灰色显示
    /// </summary>
    public bool IsGray = false;

    public GameCore.ItemModelType ModelType;

    /// <summary>
    /// 物品类型
    /// </summary>
    public GameCore.ItemType ItemType;

    public object Data;

    /// <summary>
    /// Read by UpdateArrow; while false, equipment gets no Up or Down hint.
    /// </summary>
    public bool ShouldCompare;

    public AttrDiffHint AttrHint;

    public ItemModel()
    {

    }

    /// <summary>
    /// A q and count of -1 mean the quality comes from InventoryController and the count from
    /// GameInfo.
    /// </summary>
    public ItemModel(int id, string uid = "")
        : this()
    {
        Initialize(id, uid, -1, -1);
    }

    public ItemModel(int id, string uid, int q)
    {
        Initialize(id, uid, q, -1);
    }

    public ItemModel(int id, string uid, int q, int count)
    {
        Initialize(id, uid, q, count);
    }


    /// <summary>
    /// Quality, Lv, StarCount and IsAdv are reset first so a reused model does not carry the
    /// previous item's values into branches that leave them unset. q replaces the looked-up quality
    /// only when above 0, so 0 and -1 behave alike. A count below 0 triggers a lookup.
    /// </summary>
    public virtual void Initialize(int id, string uid = "", int q = -1, int count = -1)
    {
        ID = id;
        UID = uid;
        Quality = 1;
        Lv = -1;
        StarCount = 0;

        ModelType = GameCore.GameInfo.GetItemModelType(id);
        ItemType = GameCore.GameInfo.GetItemType(id);

        if (count < 0)
        {
            Count = (int)GameCore.GameInfo.GetCount(ID, UID);
        }
        else
        {
            Count = count;
        }

        CountMsg = Count.ToString();

        IsAdv = false;

        switch (ModelType)
        {
            case GameCore.ItemModelType.Resource:
            case GameCore.ItemModelType.Item:
                if (StaticDatar.GetSingle().m_item_dic.ContainsKey(id))
                {
                    IconName = 
                        StaticDatar.GetSingle().m_item_dic.GetElement(id).icon;
                }

                Quality = InventoryController.GetQuality(id, string.Empty);
                if (q > 0)
                {
                    Quality = q;
                }

                // An item that is also in the gem table keeps the gem row in Data and its level in
                // Lv; ItemView builds the gem sprite name from both.
                if (StaticDatar.G.m_gem_dic.ContainsKey(id))
                {
                    Data = StaticDatar.G.m_gem_dic[id];
                    Lv = StaticDatar.G.m_gem_dic[id].lv;
                }
                else
                {
                    Data = null;
                }

                if (Count == 0)
                {
                    CountMsg = string.Empty;
                }
                AttrHint = AttrDiffHint.None;

                break;

            case GameCore.ItemModelType.Equip:
                CountMsg = string.Empty;

                // Equipment level comes from the instance's level points, not from the table;
                // SetInfo(EquipData) later replaces it with the record's lv.
                Lv = GameCore.GameInfo.UserInfo.GetEquipLvPoints(UID);
                if (StaticDatar.GetSingle().m_equipList_dic.ContainsKey(id))
                {                    
                    JDequipList _equipInfo = 
                        StaticDatar.GetSingle().m_equipList_dic.GetElement (ID);
                    IconName = 
                        StaticDatar.GetSingle().m_equipList_dic.GetElement (ID).icon;
                    
                    Data = StaticDatar.GetSingle().m_equipList_dic[ID];
                    
                    EquipData _serverData = GameCore.GameInfo.UserInfo.GetEquipData (UID);
                    
                    //是否右上角是否是+号处理
                    if (_serverData.adv > 0)
                    {
                        IsAdv = true;
                    }
                    else if (_equipInfo.adv > 0 && _serverData.IsEmpty == true)
                    {                       
                        
                        // With no instance data, the plus mark still shows when the table's
                        // advance group has exactly one entry, that entry's attrId is above 0 and
                        // its rate is exactly 10000; any other group shape leaves IsAdv false.
                        JDequipAdvGroup _equipAdv = StaticDatar.G.m_equipAdvGroup_dic.ContainsKey(_equipInfo.adv) ? StaticDatar.G.m_equipAdvGroup_dic[_equipInfo.adv] : null;
                        if (_equipAdv != null && _equipAdv.Coll.Count == 1 && _equipAdv.Coll[0].attrId > 0 && _equipAdv.Coll[0].rate == 10000)
                        {
                            IsAdv = true;
                        }
                    }

                    // This is the only place AttrHint is set for equipment, so an equipment id
                    // missing from the table keeps whatever hint the model already had.
                    UpdateArrow(_serverData);


                }

                Quality = InventoryController.GetQuality(ID, string.Empty);
                if (q > 0)
                {
                    Quality = q;
                }
                break;
            case GameCore.ItemModelType.Rune:
                CountMsg = string.Empty;

                RuneData _runedata = 
                    GameCore.GameInfo.UserInfo.GetRuneData (UID);
                
                Lv = _runedata.lv;               
                StarCount = 1;   
                
                if (StaticDatar.GetSingle().m_runeList_dic.ContainsKey(id))
                {

                    // Fallback sprite name used when the rune's random attribute id has no table
                    // row.
                    string _iconname = "f00";
                    if (StaticDatar.G.m_runeRandAttr_dic.ContainsKey(_runedata.RandAttrId))
                    {
                        _iconname = 
                            StaticDatar.G.m_runeRandAttr_dic[_runedata.RandAttrId].icon;
                    }
                    
                    IconName = _iconname;
                    Data = StaticDatar.GetSingle().m_runeList_dic[ID];
                    
                    StarCount = StaticDatar.GetSingle().m_runeList_dic[ID].star;
                }
                else
                {
                    UnityEngine.Debug.LogWarningFormat("No rune id {0} info", id);
                }

                // Rune quality is the only quality lookup here that passes UID, so it can differ
                // between instances of one rune id.
                Quality = InventoryController.GetQuality(ID, UID);
                if (q > 0)
                {
                    Quality = q;
                }
                AttrHint = AttrDiffHint.None;
                break;


            case GameCore.ItemModelType.Title:
                if (StaticDatar.GetSingle().m_NTitle_dic.ContainsKey(id))
                {
                    IconName = StaticDatar.GetSingle().m_NTitle_dic.GetElement(id).icon.ToString();
                }
                    

                Quality = StaticDatar.GetSingle().m_NTitle_dic.GetElement (id).q;
                CountMsg = string.Empty;
                if (q > 0)
                {
                    Quality = q;
                }
                
                Data = null;
                AttrHint = AttrDiffHint.None;
                break;
		default:
			break;
        }

        // Runs after every branch, so Name reflects a q override as well as the looked-up quality.
        Name = InventoryController.GetQualityName(ID, Quality, uid, false);
    }


    /// <summary>
    /// ShouldCompare is assigned before Initialize because Initialize reaches UpdateArrow, which
    /// reads it.
    /// </summary>
    public void SetInfo(EquipData equipData, bool shouldCompare = false)
    {
        ID = equipData.id;
        UID = equipData.key;
        ShouldCompare = shouldCompare;

        Initialize(ID, UID, -1, -1);
        Lv = equipData.lv;
    }

    /// <summary>
    /// Compares this equipment's effects with those of the equipment found through
    /// equipData.Data.armorL. A hint shows only when the player's occupation can equip the piece,
    /// ShouldCompare is true, at least one diff has val above 0, and every positive diff has the
    /// same sub side. Example: diffs {val 5, sub 0} and {val 3, sub 0} give Up; {val 5, sub 0} and
    /// {val 2, sub 1} give None; all vals 0 give None.
    /// </summary>
    private void UpdateArrow(EquipData equipData)
    {
        // Returning here leaves AttrHint untouched rather than clearing it.
        if (equipData.Data == null)
            return;

        List<AttrEffect> currentEffects =
                   GameCore.GameInfo.UserInfo.GetEquipData(equipData.Data.armorL).AttrEffects;

        List<AttrEffect> effects = equipData.AttrEffects;

        List<AttrEffect> diffEffects = BasicHelper.DiffEffects(effects, currentEffects);

        bool should = EquipHelper.CanEquip(equipData.Data, GameCore.GameInfo.UserInfo.Occupation) && ShouldCompare;
        // Left is bigger

        bool isBiggerOnLeft = true;
        // An empty diff list skips both loops and leaves isBiggerOnLeft true, so a piece that
        // passes the equip and compare check with no differences gets Up.
        if (diffEffects.Count > 0)
        {
            for (int i = 0; i < diffEffects.Count; ++i)
            {
                var aEffect = diffEffects[i];
                if (aEffect.val > 0)
                {
                    isBiggerOnLeft = aEffect.sub == 0;
                    break;
                }
                if (i == diffEffects.Count - 1)
                {
                    should = false;
                }
            }
            // Starts at 1 and checks each later positive diff against the side found above; a
            // single mismatch turns the hint off.
            for (int i = 1; i < diffEffects.Count; ++i)
            {
                var aEffect = diffEffects[i];
                if (aEffect.val > 0)
                {
                    if (isBiggerOnLeft != (aEffect.sub == 0))
                    {
                        should = false;
                    }
                }
            }
        }
        if (should)
        {
            if (isBiggerOnLeft)
            {
                AttrHint = AttrDiffHint.Up;
            }
            else
            {
                AttrHint = AttrDiffHint.Down;
            }
        }
        else
        {
            AttrHint = AttrDiffHint.None;
        }
    }
	
	public void SetInfo ( RuneData runeData )
	{
		ID = runeData.id;	
		UID = runeData.key;		
		
		// The lines after Initialize replace its rune level with the record's lv and pin the
		// comparison and advance flags off.
		Initialize( ID,UID,-1,-1 );
		Lv = runeData.lv;
		
		ShouldCompare = false;
		AttrHint = AttrDiffHint.None;
		IsAdv = false;
	}

	//设置物品组显示的物品信息
	public void SetInfo( JDitemGroupInfo itemGroupItemInfo )
    {
        // Sets fields directly without Initialize, so Data, AttrHint, ShouldCompare and IsGray
        // keep their previous values.
        ItemType = GameCore.ItemType.ItemGroup;
        ID = itemGroupItemInfo.id;
        UID = string.Empty;
        // Icons with the gem prefix hold a 'sharp;rune' sprite pair that ItemView splits, so they
        // get the ItemGroupGem model type.
        if (itemGroupItemInfo.icon.StartsWith(ItemView.GemSpritePrefix))
        {
            ModelType = GameCore.ItemModelType.ItemGroupGem;
        }
        else
        {
            ModelType = GameCore.ItemModelType.Item;
        }
        IconName = itemGroupItemInfo.icon;
        Quality = itemGroupItemInfo.qlv;
        Lv = -1;
        Count = 1;
        StarCount = 0;
        CountMsg = string.Empty;
        Name = GameCore.Utility.QualityColorFonts(itemGroupItemInfo.name, Quality);
        IsAdv = false;
    }

    public void SetInfo(ItemGroupInfo itemGroupInfo)
    {
        // A key with a table row uses that row and then replaces its fixed count of 1 with num;
        // CountMsg shows even when num is 0. Without a row the key is treated as an item id: q 0
        // keeps the looked-up quality, and num becomes the count.
        JDitemGroupInfo _itmeGroupCSVInfo = StaticDatar.G.m_itemGroupInfo_dic.ContainsKey(itemGroupInfo.key) ? StaticDatar.G.m_itemGroupInfo_dic[itemGroupInfo.key] : null;
        if (_itmeGroupCSVInfo != null)
        {
            SetInfo(_itmeGroupCSVInfo);

            ItemType = GameCore.ItemType.ItemGroup;
            Count = itemGroupInfo.num;
            CountMsg = Count.ToString();
        }
        else
        {
            Initialize(itemGroupInfo.key, string.Empty, 0, itemGroupInfo.num);
        }
        IsAdv = false;


    }

    public bool IsItemGroup
    {
        get { return ItemType == GameCore.ItemType.ItemGroup; }
    }

    public bool IsEmpty
    {
        get { return ID <= 0; }
    }

    /// <summary>
    /// Returns null when ID has no row in the item table.
    /// </summary>
    public JDitem GetItemInfo()
    {
        if (StaticDatar.G.m_item_dic.ContainsKey(ID))
        {
            return StaticDatar.G.m_item_dic[ID];
        }

        return null;
    }
}
