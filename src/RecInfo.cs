/*
 * What a battle in progress needs to be joined again after a restart (kept as JSON in PlayerPrefs
 * under "RecInfo"): the fight server and room, the fight's kind and stage, both teams, and what
 * had been won so far.
 */
using System.Collections.Generic;

public class RecInfo
{
    public string Uid;
    public string FightBeginTime;
    public string FightUrl;
    public string FightHost;
    public string FightTeamId;
    public int FightType;
    public int RoomType;
    public int StageId;
    public int BossInitHp;
    public string LoadTitle;
    public string LoadSub;
    public int Exp;
    public int Gold;
    public List<RecPlayerInfo> LeftPlayerList = new List<RecPlayerInfo>();
    public List<RecPlayerInfo> RightPlayerList = new List<RecPlayerInfo>();
    public List<RecItemInfo> ItemList = new List<RecItemInfo>();
}

public class RecPlayerInfo
{
    public string uid;
    public string name;
    public int level;
    public int sid;
    public int frame_id;
}

public class RecItemInfo
{
    public int id;
    public int num;
}
