/*
 * Equipment helpers for the hero. Extension checks decide whether a gear record fits the class and
 * level. DoEquip moves items between the bag dictionary and the slot array EPos, which is indexed
 * by armor part. The enhancement menu's tabs are built in the static constructor, given unlock
 * levels by InitializeTabModelList and routed to pages by SwitchTab. Further sections derive the
 * set-bonus level from equipped enhancement levels, look up gold cost factors by equipment-level
 * bracket, set up the enhancement scene camera, and list the class's special skills from worn
 * gear.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

// 装备相关工具类
public static class EquipHelper
{
	public static bool IsEquipInhert = true;
	public static List<TabMenuNodeModel> TabModelList = new List<TabMenuNodeModel>();
	
	static EquipHelper()
	{
		// The evolve tab is added first and the level-up tab second, and level-up starts selected;
		// they and the power-up, inherit and random attribute tabs route clicks to SwitchTab.
		TabModelList.Add(new TabMenuNodeModel()
		{
			ID = 4,			
			TabName = Localization.Get("EquipEvolve"), 
			IconSpriteName = "ShenZhu", 
			openid = 25, 
			IsSelected = false, 			
			OnClickCallback = new EventDelegate(SwitchTab)}
		);
		TabModelList.Add(new TabMenuNodeModel()
		{
			ID = 0,			
			TabName = Localization.Get("EquipLevelUp"), 
			IconSpriteName = "QiangHua", 
			openid = 22, 
			IsSelected = true,		
			OnClickCallback = new EventDelegate(SwitchTab)}
		);
		TabModelList.Add(new TabMenuNodeModel() { ID = (int)EnhanceMenuItemType.PowerUp, TabName = Localization.Get("EquipPowerUp"), openid = 23, OnClickCallback = new EventDelegate(SwitchTab) });
		TabModelList.Add(new TabMenuNodeModel() { ID = (int)EnhanceMenuItemType.Inhert, TabName = Localization.Get("EquipInhert"), openid = 26, OnClickCallback = new EventDelegate(SwitchTab) });
		TabModelList.Add(new TabMenuNodeModel() { ID = (int)EnhanceMenuItemType.RandAttr, TabName = Localization.Get("EquipRandAttr"), openid = 24, OnClickCallback = new EventDelegate(SwitchTab) });
		// Set to -1 so MinEquipBuffLevel and MaxEquipBuffLevel read the table on first access.
		minEquipBuffLevel = -1;
		maxEquipBuffLevel = -1;
	}
	
	/// <summary>
	/// Packs the type into the hundreds: type 3, level 12 gives 312; the level must stay below 100
	/// to avoid colliding with the next type.
	/// </summary>
	public static int EquipLevelUpId (int type, int lv)
	{
		return type * 100 + lv;
	}

	public static bool IsArmorTypeSuitable (this JDequipList equip, OccType occ)
	{
		// Only type 1 records are checked against the class's defence type; every other type
		// passes.
		return equip.type != (int)EquipType.ARMOR || StaticDatar.G.m_NClass_dic[(int)occ].defence_type == equip.armorT;
	}
	
	public static bool IsWeaponTypeSuitable (this JDequipList equip, OccType occ)
	{
		// Only type 0 records are checked; either of the class's two weapon types is accepted.
		return equip.type != (int)EquipType.WEAPON ||
			StaticDatar.G.m_NClass_dic[(int)occ].weapon_type[0] == equip.weaponT ||
			StaticDatar.G.m_NClass_dic[(int)occ].weapon_type[1] == equip.weaponT;
	}
	
	public static bool IsOccupationSuitable (this JDequipList equip, OccType occ)
	{
		// weaponL 0 means no occupation restriction.
		return (int)occ == equip.weaponL || equip.weaponL == 0;
	}

	//增加装备限制等级
	public static bool IsLvSuitable (this JDequipList equip)
	{
		return equip.minLv <= GameInfo.UserInfo.Level;
	}
	
	public static bool CanEquip (this JDequipList equip, OccType occ)
	{
		// Uses the given occupation and skips the level check, unlike the parameterless overload
		// below.
		return	IsArmorTypeSuitable(equip, occ) &&
				IsWeaponTypeSuitable(equip, occ) &&
				IsOccupationSuitable(equip, occ);
	}
	
	public static bool CanEquip (this JDequipList equip)
	{
		OccType occ = GameInfo.UserInfo.Occupation;
		return IsArmorTypeSuitable(equip, occ) &&
		IsWeaponTypeSuitable(equip, occ) &&
		IsOccupationSuitable(equip, occ) &&
		IsLvSuitable(equip);
	}
	
	public static EquipType GetEquipType (this JDequipList equip)
	{
		return (EquipType)equip.type;
	}
	
	public static WeaponTakeType GetWeaponType (this JDequipList equip)
	{
		return (WeaponTakeType)equip.weaponT;
	}
	
	public static string GetWeaponTypeName (this JDequipList equip)
	{
		return StaticDatar.G.m_weaponType_dic[equip.weaponT].desc;
	}
	
	public static ArmorPartType GetArmorPartType (this JDequipList equip)
	{
		return  (ArmorPartType)equip.armorL;
	}
	
	public static string GetArmorPartName (this JDequipList equip)
	{
		return StaticDatar.G.m_armorPart_dic[equip.armorL].desc;
	}
	
	public static List<AttrEffect> BuffAttrs (EquipData equipData, bool remove)
	{
		// A new list, so the caller's list keeps its order and length; with remove set, each
		// entry's sub flag is flipped, 0 to 1 and any other value to 0.
		var attrs = new List<AttrEffect>(equipData.AttrEffects);
		if (remove) {
			for (int i = 0; i < attrs.Count; i++) {
				var attr = attrs[i];
				attr.sub = attrs[i].sub == 0 ? 1 : 0;
			}
		}
		return attrs;
	}
	
	public static int EquipLevel (this EquipData equipData)
	{
		if (equipData != null && equipData.Data != null) {
			// Floors equipLv times AdvFactor: 30 times 1.25 gives 37.5, returned as 37; null data
			// gives 0.
			return Mathf.FloorToInt(equipData.Data.equipLv * equipData.AdvFactor);
		}
		return 0;
	}

	public static void DoEquip (this UserData userData, string uid, bool equip)
	{
		if (equip) {
			// Equipping applies only to an item in the bag: it leaves the bag, any item already in
			// the same armor part slot goes back to the bag under its own key, then the new item
			// takes the slot.
			if (GameInfo.UserInfo.IsEquipInBag(uid)) {
				EquipData equipData = GameInfo.UserInfo.equip[uid];
				GameInfo.UserInfo.equip.Remove(uid);
				if (GameInfo.UserInfo.EPos[equipData.Data.armorL] != null) {
					EquipData lastEquip = GameInfo.UserInfo.EPos[equipData.Data.armorL];
					GameInfo.UserInfo.equip.Add(lastEquip.key, lastEquip);
				}
				GameInfo.UserInfo.EPos[equipData.Data.armorL] = equipData;
			}
		} else {
			// Unequipping puts the item back in the bag and empties its slot; the avatar is
			// refreshed afterwards in both cases.
			if (GameInfo.UserInfo.IsEquiped(uid)) {
				EquipData equipData = userData.GetEquipData(uid);
				GameInfo.UserInfo.equip.Add(uid, equipData);
							
				GameInfo.UserInfo.EPos[equipData.Data.armorL] = null;
			}
		}	
		MonoSingle<UIScene>.Instance.ResetSelfAavatar();
	}
	
	public static string GetRandomAttrDesc(int randomAttrId)
	{	
		// Ids of 0 or below and unknown ids both yield the localized no-attribute text.
		if (randomAttrId > 0 && StaticDatar.G.m_attrSet_dic.ContainsKey(randomAttrId)) {
				return StaticDatar.G.m_attrSet_dic.ContainsKey(randomAttrId) ? 
				StaticDatar.G.m_attrSet_dic[randomAttrId].attr.desc : Localization.Get("EquipRandAttrNoAttr");
		}
		return Localization.Get("EquipRandAttrNoAttr");
	}
	
	public static string GetRandomAttrDescWithoutColor(int randomAttrId)
	{
		string desc = GetRandomAttrDesc(randomAttrId) ;
		// Strips everything up to the first closing bracket; with no bracket, IndexOf gives -1 and
		// Remove(0, 0) leaves the text unchanged.
		int colorEnd = desc.IndexOf("]");
		desc = desc.Remove(0, colorEnd+1);
		return desc;
	}
	
	public static string GetRandomAttrName(int randomAttrId)
	{	
		if(randomAttrId > 0&& StaticDatar.G.m_attrSet_dic.ContainsKey(randomAttrId)) {
			return StaticDatar.G.m_attrSet_dic.ContainsKey(randomAttrId) ? 
				StaticDatar.G.m_attrSet_dic[randomAttrId].name : Localization.Get("EquipRandAttrNoAttr");
		}
		return Localization.Get("EquipRandAttrNoAttr");
	}
	
	public static void InitializeTabModelList ()
	{
		for (int i = 0; i < TabModelList.Count; i++) {
			TabMenuNodeModel tabModel = TabModelList[i];
			string uiPageName = string.Empty;
			// The tab ID doubles as the menu item enum value, which picks the page whose unlock
			// entry is looked up.
			EnhanceMenuItemType ItemType = (EnhanceMenuItemType)tabModel.ID;
			int limitLevel = 0;
			switch (ItemType) {						
				case EnhanceMenuItemType.LevelUp:
				uiPageName = "EquipLevelUpPage";
				break;
				case EnhanceMenuItemType.PowerUp:
				uiPageName = "EquipPowerUpPage";
				break;
				case EnhanceMenuItemType.Evolve:
				uiPageName = "EquipEvolvePage";
				break;
				case EnhanceMenuItemType.RandAttr:
				uiPageName = "EquipRandAttrPage";
				break;
				case EnhanceMenuItemType.Inhert:
				uiPageName = "EquipInhertPage";
				break;						
			}
			JDSystemOpen som = GameInfo.PageRightDic.GetElement<string, JDSystemOpen>(uiPageName);
			// LimitLevel is the unlock level only while the player is below it, and 0 once
			// unlocked or when no entry exists.
			if (som != null && som.lv > GameInfo.UserInfo.Level) {
				limitLevel = som.lv;
			}
			tabModel.LimitLevel = limitLevel;
		}
		
	}
	
	private static void SwitchTab()
	{
		// The clicked tab is read from the pool list's current node.
		TabMenuNode tabItem = UIPoolListNode.s_current as TabMenuNode;
		int selectItemIndex = tabItem.Data.ID;
		EnhanceMenuItemType switchMenuItem = (EnhanceMenuItemType)tabItem.Data.ID;
		string uiPageName = string.Empty;
		switch (switchMenuItem) {						
			case EnhanceMenuItemType.LevelUp:
			uiPageName = "EquipLevelUpPage";
			break;
			case EnhanceMenuItemType.PowerUp:
			uiPageName = "EquipPowerUpPage";
			break;
			case EnhanceMenuItemType.Evolve:
			uiPageName = "EquipEvolvePage";
			break;
			case EnhanceMenuItemType.RandAttr:
			uiPageName = "EquipRandAttrPage";
			break;
			case EnhanceMenuItemType.Inhert:
			uiPageName = "EquipInhertPage";
			break;						
		}
		// When the page is already in the stack, the tab is selected and the current page removed
		// unless it is the main page, then the target is shown; otherwise the page is just shown.
		if (UIHandler.Instance.IsPageCheckIn(uiPageName)) {
			tabItem.Selector.Select(selectItemIndex);
			if (UIHandler.Instance.CurrentPageName != "MainPage") {
				UIHandler.Instance.RemovePageInStack(UIHandler.Instance.CurrentPageName);
			}
			UIHandler.Instance.ShowPage(uiPageName);
		} else {
			UIHandler.Instance.ShowPage(uiPageName);
		}
	}

	#region buf系统
	
	public static int EquipBuffLevel(UserData userInfo=null)
	{
		// The set-bonus level is the lowest enhancement level over all slots; any empty slot
		// forces 0, and with no slots -1 comes back. Levels 5, 8 and 3 give 3.
		int minLv = -1;
		UserData u = userInfo != null ? userInfo : GameInfo.UserInfo;		
		foreach(EquipData d in u.EPos) {
			if (d != null) {
				if (minLv == -1 || minLv > d.lv) { minLv = d.lv; }
			} else {
				minLv = 0;
			}
		}
		return minLv;		
	}
	
	public static int EquipBuffLevel(List<EquipData> _elist)
	{
		// Same rule for an explicit equipment list, with null entries counting as 0.
		int minLv = -1;
		foreach(EquipData d in _elist) {
			if (d != null) {
				if (minLv == -1 || minLv > d.lv) { minLv = d.lv; }
			} else {
				minLv = 0;
			}
		}
		return minLv;		
	}	
	
	public static int EquipBuffLevel(List<int> _lvlist)
	{
		// Plain minimum of the levels; an empty list gives -1.
		int minLv = -1;
		foreach(int d in _lvlist) {
			if (minLv == -1 || minLv > d) { minLv = d; }
		}
		return minLv;		
	}	
	
	static int minEquipBuffLevel =-1 ;
	public static int MinEquipBuffLevel
	{
		get {			
			// Read once from the set-bonus table and cached; -1 marks it as not yet loaded.
			if (minEquipBuffLevel < 0) {
				JDequipAch dala = StaticDatar.G.m_equipAch_list[1];
				minEquipBuffLevel = dala.id;	
			}
			
			return minEquipBuffLevel;
		}
	}
	
	static int maxEquipBuffLevel =-1 ;
	public static int MaxEquipBuffLevel
	{
		get {			
			if (maxEquipBuffLevel < 0) {
				// Id of the last table entry, cached the same way.
				JDequipAch dala = StaticDatar.G.m_equipAch_list[StaticDatar.G.m_equipAch_list.Count-1];
				maxEquipBuffLevel = dala.id;	
			}			
			return maxEquipBuffLevel;
		}
	}
	
	public static bool isSuitEquip(int equip_id,List<int> suitList)
	{
		for (int i=0;i<suitList.Count;i++) {
			// Matches when the digits from the thousands up and the last two digits agree,
			// ignoring the hundreds digit: 12305 and 12705 match (12 and 5 on both).
			if (equip_id/1000 == suitList[i]/1000
				&& equip_id%100 == suitList[i]%100) {
				return true;
			}	
		}
		return false;
	}	
		
	public static List<int> GetSuitEquipList(int suitId)
	{
		// An unknown set id yields an empty list rather than null.
		if (StaticDatar.GetSingle().m_equipSuit_dic.ContainsKey(suitId)) {
			return StaticDatar.GetSingle().m_equipSuit_dic.GetElement(suitId).armorPosid;

		} else {
			return new List<int>();
		}					
	}
	
	
	#endregion
	
	#region 强化菜单花费倍率
	
	public static bool InsureItemApply = false;
	
	public static float LevelUpGoldCostFactor(this EquipData equipData)
	{		
		// Scans consecutive table entries as ascending level thresholds for the bracket holding
		// the equipment level, and returns its percentage as a factor: thresholds 1, 20 and 40
		// with level 25 pick the 20 entry, and levelup 150 gives 1.5. Levels outside every bracket
		// fall through to the last entry.
		int lv = equipData.Data.equipLv;
		for (int i = 0;i < StaticDatar.G.m_equipGbCost_list.Count - 1;i++)
		{
			JDequipGbCost ctl =  StaticDatar.G.m_equipGbCost_list[i];
			JDequipGbCost ctlplus = StaticDatar.G.m_equipGbCost_list[i+1];
			if (lv >= ctl.id && lv < ctlplus.id) {

				return ctl.levelup*0.01f;
			}
		}
		return StaticDatar.G.m_equipGbCost_list[ StaticDatar.G.m_equipGbCost_list.Count-1].levelup*0.01f;
	}
	
	public static float RandAttrGoldCostFactor(this EquipData equipData)
	{
		// Same bracket search, using the random attribute percentage.
		int lv = equipData.Data.equipLv;
		for (int i = 0;i < StaticDatar.G.m_equipGbCost_list.Count - 1;i++)
		{
			JDequipGbCost ctl =  StaticDatar.G.m_equipGbCost_list[i];
			JDequipGbCost ctlplus = StaticDatar.G.m_equipGbCost_list[i+1];
			if (lv >= ctl.id && lv < ctlplus.id) {

				return ctl.randAttr*0.01f;
			}
		}
		return StaticDatar.G.m_equipGbCost_list[ StaticDatar.G.m_equipGbCost_list.Count-1].randAttr*0.01f;
	}
	
	public static int PowerUpGoldCostFactor(this EquipData equipData)
	{		
		// Same bracket search, but returns the raw jg value without scaling.
		int lv = equipData.Data.equipLv;
		
		for (int i = 0;i < StaticDatar.G.m_equipGbCost_list.Count - 1;i++)
		{
			JDequipGbCost ctl =  StaticDatar.G.m_equipGbCost_list[i];
			JDequipGbCost ctlplus = StaticDatar.G.m_equipGbCost_list[i+1];
			if (lv >= ctl.id && lv < ctlplus.id) {
				return ctl.jg;
			}
		}
		return StaticDatar.G.m_equipGbCost_list[ StaticDatar.G.m_equipGbCost_list.Count-1].jg;
		
	}
	
	
	#endregion
	
	#region 设置装备强化scene
	public static void SetupEquipEnhanceScene(float time=0f)
	{
		// Acts only while an enhancement page is active: it loads the hall with a callback that
		// turns on the main city and turns off the world, then sets the bag field of view and the
		// equip camera position, moved over the given time.
		if (IsEquipEnhancePageEnable()) {
			GameInfo.LoadHall(true, () => { 
				World.GetSingle().SetMainCity(true);
				World.GetSingle().SetWorld(false);
			});
			MainCamera.GetSingle().SetFieldOfView(CameraMode.BAG);
			MonoSingle<UIScene>.Instance.SetCameraPos(SceneCameraPosType.Equip, time);
		}
	}
	
	public static bool IsEquipEnhancePageEnable()
	{
		// Checks four pages; the inherit page is not among them.
		return (UIHandler.Instance.GetPage("EquipLevelUpPage") != null && UIHandler.Instance.GetPage("EquipLevelUpPage").activeInHierarchy)
		|| (UIHandler.Instance.GetPage("EquipPowerUpPage") != null && UIHandler.Instance.GetPage("EquipPowerUpPage").activeInHierarchy)
		|| (UIHandler.Instance.GetPage("EquipRandAttrPage") != null && UIHandler.Instance.GetPage("EquipRandAttrPage").activeInHierarchy)
		|| (UIHandler.Instance.GetPage("EquipEvolvePage") != null && UIHandler.Instance.GetPage("EquipEvolvePage").activeInHierarchy)
		;
	}
	#endregion
	
	/// <summary>
	/// 获取穿着装备所有特殊攻击的Id列表
	/// </summary>
	public static List<int> GetEquipSpecialAttrList()
	{
		// skill_list holds one entry per occupation, at index occupation minus 1 (occupation 2
		// reads index 1); only the hero's entry is kept, and only when positive and present in the
		// skill table.
		List<int> specialIDList = new List<int>();
		foreach(EquipData equipData in GameInfo.UserInfo.EPos) {
			if (equipData != null) {
				// Slots whose item id is missing from the equipment table are skipped.
				JDequipList jdequipList = StaticDatar.G.m_equipList_dic.ContainsKey(equipData.id)
					? StaticDatar.G.m_equipList_dic[equipData.id] : null;
				if (jdequipList == null) {
					continue;
				}
				List<int> skillList = jdequipList.skill_list;
				for (int j = 0; j < skillList.Count; j ++) {
					int skill = skillList[j];
					if (j == ((int)(GameInfo.UserInfo.Occupation) - 1) && skill > 0 && StaticDatar.G.m_NSkill_dic.ContainsKey(skill)) {
						specialIDList.Add(skill);	
					}
				}
			}
		}
		return specialIDList;
	}
	
}
