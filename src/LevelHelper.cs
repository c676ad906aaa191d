/*
 * Looks up the hero level cap and the experience needed per level from static config.
 */
using UnityEngine;
using GameCore;

public static class LevelHelper {
	public static int GetExpByLv(this JsonDic<JDNLevel> data, int lv)
	{
		// The level is clamped to the table range, so out-of-range input reads the nearest end.
		lv = Mathf.Clamp(lv, data.MinLv(), MaxLv);
		return data[lv.ToString()].exp;
	}
	
	public static int MaxLv
	{
		get{
			return int.Parse(StaticDatar.G.m_base_dic["maxULv"].val);
		}
	}
	
	public static int MinLv(this JsonDic<JDNLevel> data)
	{
		return data["1"].id;
	}
}
