/*
 * Builds text snapshots of sprite state for network sync. FisBase holds id, hp and position as
 * "id@hp@pos". FisInfo collects these for net-dirty sprites, or for all sprites on reset, clears
 * each dirty mark as it goes, and joins the entries with "~". FisResetBase and FisResetInfo do the
 * same with a larger field set for a full reset, leaving out monsters that are dead or not awake.
 * FisArea pairs an area id with an integer status.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class FisBase {

	public ObscuredInt id;
	public ObscuredInt hp;
	public Vector3 pos;

	public FisBase(CoreSprite _cs)
	{
		id = _cs.GetID();
		hp = _cs.GetHp();
		pos = _cs.GetPos();
	}

	public FisBase(string[] _args)
	{
		id = int.Parse(_args[0]);
		hp = int.Parse(_args[1]);
		pos = R3SkillUtiliy.GetVec3FromStr(_args[2]);
	}

	public string ToStr()
	{
		return id + "@" + hp + "@" + R3SkillUtiliy.GetStrFromeVec3(pos);
	}
}

public class FisInfo {

	public List<FisBase> coll;

	public FisInfo(CoreEngine _ce, bool _reset = false)
	{
		coll = new List<FisBase>();
		for (int i = 0; i < _ce.GetSpriteList().Count; i++)
		{
			CoreSprite cs = _ce.GetSpriteList()[i];
			// Taking a snapshot clears the sprite's dirty flag. A second FisInfo built right
			// afterwards therefore holds only sprites dirtied in between, unless _reset brings
			// every sprite in.
			if (cs.IsNetDitry() || _reset)
			{
				FisBase info = new FisBase(cs);
				coll.Add(info);
				cs.SetNetClean();
			}
		}
	}

	public FisInfo(string _args)
	{
		coll = new List<FisBase>();
		string[] str = _args.Split('~');
		for (int i = 0; i < str.Length; i++)
		{
			string[] args = str[i].Split('@');
			// Pieces with fewer than two fields are skipped, which includes the single empty
			// string left by splitting empty input.
			if (args.Length >= 2)
			{
				FisBase info = new FisBase(args);
				coll.Add(info);
			}
		}
	}

	public string ToStr()
	{
		string str = string.Empty;
		// The separator goes only between entries. An empty collection gives an empty string, and
		// a single entry has no trailing "~".
		for (int i = 0; i < coll.Count; i++)
		{
			str += coll[i].ToStr();
			if (i < coll.Count - 1)
			{
				str += "~";
			}
		}
		return str;
	}
}

public class FisResetBase {

	public ObscuredInt id;
	public ObscuredInt hp;
	public ObscuredInt mp;
	public Vector3 pos;
	public ObscuredInt area_id;
	public ObscuredInt path_id;
	public ObscuredInt god_index;
	public ObscuredInt god_cd;
	public ObscuredInt reborn_tick;
	public ObscuredInt reborn_num;

	public FisResetBase(CoreSprite _cs)
	{
		id = _cs.GetID();
		hp = _cs.GetHp();
		mp = _cs.GetMp();
		pos = _cs.GetPos();
		area_id = _cs.GetAreaId();
		path_id = _cs.GetPathId();
		// Without a girl god, both the index and the cd are stored as 0. Otherwise the cd is cast
		// to int before storing.
		if (_cs.GetGirlGod() != null)
		{
			god_index = _cs.GetGirlGod().GetCurrentIndex();
			god_cd = (int)_cs.GetGirlGod().GetCD();
		}
		else
		{
			god_index = god_cd = 0;
		}
		reborn_num = _cs.GetRebornNum();
		reborn_tick = _cs.GetRebornTick();
	}

	/// <summary>
	/// The fields are read in the same order ToStr writes them: id, hp, mp, pos, area, path, god
	/// index, god cd, reborn tick, reborn num.
	/// </summary>
	public FisResetBase(string[] _args)
	{
		id = int.Parse(_args[0]);
		hp = int.Parse(_args[1]);
		mp = int.Parse(_args[2]);
		pos = R3SkillUtiliy.GetVec3FromStr(_args[3]);
		area_id = int.Parse(_args[4]);
		path_id = int.Parse(_args[5]);
		god_index = int.Parse(_args[6]);
		god_cd = int.Parse(_args[7]);
		reborn_tick = int.Parse(_args[8]);
		reborn_num = int.Parse(_args[9]);
	}

	public string ToStr()
	{
		return id + "@"
			+ hp + "@"
			+ mp + "@"
			+ R3SkillUtiliy.GetStrFromeVec3(pos) + "@"
			+ area_id + "@"
			+ path_id + "@"
			+ god_index + "@"
			+ god_cd + "@"
			+ reborn_tick + "@"
			+ reborn_num;
	}
}

public class FisResetInfo {

	public List<FisResetBase> coll;

	public FisResetInfo(CoreEngine _ce)
	{
		coll = new List<FisResetBase>();
		for (int i = 0; i < _ce.GetSpriteList().Count; i++)
		{
			CoreSprite cs = _ce.GetSpriteList()[i];
			// Monsters with hp at or below zero, or not awake, are left out. Every other sprite is
			// included whatever its dirty state, unlike FisInfo.
			if (cs.GetRawInfo().IsMonster() && (cs.GetHp() <= 0 || !cs.IsAwake()))
			{
				continue;
			}
			FisResetBase info = new FisResetBase(cs);
			coll.Add(info);
		}
	}

	public FisResetInfo(string _args)
	{
		coll = new List<FisResetBase>();
		string[] str = _args.Split('~');
		for (int i = 0; i < str.Length; i++)
		{
			string[] args = str[i].Split('@');
			if (args.Length >= 2)
			{
				FisResetBase info = new FisResetBase(args);
				coll.Add(info);
			}
		}
	}

	public string ToStr()
	{
		string str = string.Empty;
		for (int i = 0; i < coll.Count; i++)
		{
			str += coll[i].ToStr();
			if (i < coll.Count - 1)
			{
				str += "~";
			}
		}
		return str;
	}
}

public class FisArea {

	public ObscuredInt id;
	public int status;

	public FisArea(string _msg)
	{
		// Splits on "~" into id and status, the reverse of ToStr.
		string[] str = _msg.Split('~');
		id = int.Parse(str[0]);
		status = int.Parse(str[1]);
	}

	/// <summary>
	/// Leaves id and status unset for the caller to assign before ToStr.
	/// </summary>
	public FisArea()
	{
	}

	public string ToStr()
	{
		return id + "~" + status;
	}
}
