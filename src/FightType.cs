/// <summary>
/// Eighteen fight kinds numbered 0 to 17 in declaration order; note member ARENA3 equals 5, while
/// ARENA equals 3.
/// </summary>
public enum FightType
{
    STORY,
    UNDER,
    OFFLINE_PVP,
	ARENA,
    ARENA_ROBOT,
    ARENA3,              //3v3
    JUEDOU,
	TREASURE_CAVE,
    WORLDBOSS,
    ZHANCHANG,
    CLUB_TASK,
    CLUB_FUBEN,
    WORLD_TREE,
    AMBIT,
    FIRSTBATTLE,
	IDLE,
    CLUB_POINT,         //英雄大赛
	TALENT     //英雄测试
}
