/*
 * Builds the hero's elemental power view from the static element table. InitTable lazily groups
 * element keys by their key divided by 10000. ElementPowerList picks the entries matching the
 * player's current element levels and fills ElementNextProgressList with each one's next-level
 * entry. AttrProgressModel turns the current entries into display rows. Level reads the player's
 * element levels, and MaxLevel and MinLevel are shared static values that callers read after these
 * methods run.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public static class ElementHelper
{
	private static List<EffectNodeModel> ElementProgressList = new List<EffectNodeModel>();
	public static List<JDNElement> ElementNextProgressList = new List<JDNElement>();
	
	/// <summary>
	/// Built once by InitTable on first use; later calls reuse the same grouping.
	/// </summary>
	private static Dictionary<int, List<string>> ElementListMap = null;
	
	/// <summary>
	/// Label color per element id; ToElementProgressMethod indexes it by eid, so every eid in the
	/// table must be a key here.
	/// </summary>
	public static Dictionary<int, Color> ColorMap = new Dictionary<int, Color> {
			{ 2, new Color(1F, 0.549F, 0.000F) },
		    { 1, new Color(1F, 0.0588F, 0.0588F) },
		    { 4, new Color(0.3529F, 1F, 0.1568F) },
		    { 3, new Color(0.1960F, 0.608F, 1.000F) }
	    };
	
	public static List<JDNElement> ElementPowerList(OccType occ)
	{
		if (MaxLevel == 0) {
			MaxLevel = GetMaxLevel();
		}
		InitTable();
		// Cleared first so the list holds only this call's next-level entries.
		ElementNextProgressList.Clear();
		List<string> modelList = ElementListMap.ContainsKey((int)occ) 
						? ElementListMap[(int)occ] 
						: new List<string>();
		List<JDNElement> OccEleList = new List<JDNElement>();
		for (int i = 0; i < modelList.Count; i++) {
			// Keeps only entries of the player's own occupation whose elv equals the player's
			// current level for that element.
			if (LevelOccFilter(modelList[i]) == false) {
				JDNElement dele = StaticDatar.GetSingle().m_NElement_dic.GetElement(modelList[i]);
				OccEleList.Add(dele);
			}
		}
		
		for (int i = 0; i < modelList.Count;i++) {
			JDNElement jdele = StaticDatar.GetSingle().m_NElement_dic.GetElement(modelList[i]);
			for (int k = 0; k < OccEleList.Count; k++) {
				JDNElement ojdn = OccEleList[k];
				// The next entry has elv one above the current level, capped at MaxLevel: current
				// 3 with MaxLevel 10 wants elv 4; at 10, min(11, 10) gives 10, so the current
				// entry itself is listed as next.
				if (ojdn.eid == jdele.eid && Mathf.Min(ojdn.elv + 1, MaxLevel) == jdele.elv) {
					ElementNextProgressList.Add(jdele);
					break;
				}
			}
		}
		return OccEleList;
	}
	
	public static List<EffectNodeModel> AttrProgressModel(OccType occ)
	{
		// Reset so ToElementProgressMethod records the lowest elv among the rows built below.
		MinLevel = -1;
		InitTable();
		List<JDNElement> OccEleList = ElementPowerList (occ); 
		List<string> modelList = ElementListMap.ContainsKey((int)occ) 
						? ElementListMap[(int)occ] 
						: new List<string>();
		modelList.ConvertToList(ref ElementProgressList, 
											ToElementProgressMethod,
											LevelOccFilter);	
		return ElementProgressList;
	}
	
	private static void InitTable()
	{				
		if (ElementListMap == null) {			
			ElementListMap = new Dictionary<int, List<string>>();
			List<string> dataList = StaticDatar.G.m_NElement_dic.Keys;
			for (int i = 0; i < dataList.Count; i++) {
				// Integer division gives the group key: "20015" parses to 20015, and dividing by
				// 10000 gives 2.
				int key = int.Parse(dataList[i])/10000;
				if (!ElementListMap.ContainsKey(key)) {
					ElementListMap.Add(key, new List<string>());
				}
				ElementListMap[key].Add(dataList[i]);
			}
		}
	}		
	
	private static void ToElementProgressMethod(string key, EffectNodeModel target)
	{
		JDNElement jdele = StaticDatar.GetSingle().m_NElement_dic.GetElement(key);
		int level = Level(jdele.eid);
		AttrEffect effect = jdele.attr.Count > 0 ? jdele.attr[0] : new AttrEffect();
		target.Index = jdele.eid;
		target.EffecetId = effect.id;
		Color color = ColorMap[jdele.eid];
		string hex = BasicHelper.HexCode(color);
		// The level suffix is shown only when the entry's elv is above 0; the text key is 30000
		// plus eid, so eid 3 reads 30003.
		target.Effect = jdele.elv > 0 ? hex+Localization.Get(30000+jdele.eid) + " lv" + level + ":" : hex+Localization.Get(30000+jdele.eid) + ":";
		
		var effectValue = BasicHelper.EffectValue(effect);
		target.IntValue = effect.val;
		if (effectValue == "0") {
			target.Value = Localization.Get("NoEffect");
		} else {
			target.Value = BasicHelper.AttrName(effect) + effectValue;
		}
		if (MinLevel == -1 || jdele.elv < MinLevel) {
			MinLevel = jdele.elv;
		}
	}
	
	private static bool LevelOccFilter(string key)
	{
		JDNElement jdele = StaticDatar.GetSingle().m_NElement_dic.GetElement(key);
		int level = Level(jdele.eid);
		// True means the entry is skipped: it belongs to an occupation other than the player's, or
		// its elv differs from the player's current level in that element.
		return (jdele.zhiye != (int)GameInfo.UserInfo.Occupation || jdele.elv != level ); 
	}
	
	private static int GetMaxLevel()
	{
		// The configured cap, never higher than the player level cap.
		int maxLevel = int.Parse(StaticDatar.G.m_base_dic["NElementMaxLv"].val);
		return Mathf.Min(maxLevel, LevelHelper.MaxLv);
	}
	
	public static bool ElementReachMax(int id) {
		JDNElement ele = StaticDatar.G.m_NElement_dic.GetElement(id);
		int Level = ElementHelper.Level(ele.eid);
		if (MaxLevel == 0) {
			MaxLevel = GetMaxLevel();
		}
		return Level >= MaxLevel;
	}
	
	public static int ElementLevelLimit(int eleId) {
		JDNElement element = StaticDatar.G.m_NElement_dic.GetElement(eleId);
		int limitLevel = Mathf.Min(element.ulv, LevelHelper.MaxLv);
		// Returns the unlock level only while the player is still below it, else 0: ulv 40 gives
		// 40 at player level 35 and 0 at level 45.
		if (GameInfo.UserInfo.Level < limitLevel) {
			return limitLevel;
		}
		return 0;
	}
	    
	/// <summary>
	/// 0 means not yet read from config; filled lazily by the first caller.
	/// </summary>
	public static int MaxLevel = 0;
	public static int MinLevel = -1;	
	public static int Level (int elemenetId)
	{
		// Element levels are keyed by the id as a string; an element never raised counts as level
		// 0.
		return GameInfo.UserInfo.element.ContainsKey(elemenetId.ToString()) ? GameInfo.UserInfo.element[elemenetId.ToString()] : 0;
	}
	public static bool ShowHint(int elemenetId, int nextEleId)
	{
		// True when the element is maxed or the next level is still locked.
		return ElementReachMax(elemenetId) || ElementLevelLimit(nextEleId) > 0;
	}

	
}
