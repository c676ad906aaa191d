using System.Collections.Generic;
using GameCore;
using UnityEngine;

/// <summary>
/// Fighters built for a fight: the player's own hero from the role's data, an arena robot of the
/// player's strength, a dungeon robot of a class role the team lacks; and the ranges of sprite ids
/// the two sides count up from.
/// </summary>
public static class R3Def
{
    public const int mc_left_id_begin = 1;
    public const int mc_right_id_begin = 1001;

    /// <summary>
    /// The part a class plays in a team: close fighter, far fighter, support.
    /// </summary>
    public enum OccLogicType
    {
        DPS_CLOSE = 0,
        DPS_FAR = 1,
        FUZHU = 2,
    }

    public static OccLogicType GetLogicTypeFromOcc(OccType occ)
    {
        switch (occ)
        {
            case OccType.HUNTER:
            case OccType.MAGE:
                return OccLogicType.DPS_FAR;
            case OccType.PRIEST:
                return OccLogicType.FUZHU;
            default:
                return OccLogicType.DPS_CLOSE;
        }
    }

    /// <summary>
    /// The player's hero: class, attributes, skills, equipment, wing and valkyries of the role.
    /// </summary>
    public static R3HeroInfo BuildSelfHeroInfo()
    {
        UserData user = GameInfo.UserInfo;
        R3HeroInfo hero = new R3HeroInfo(user.UID, StaticDatar.G.m_NClass_dic[(int)user.Occupation], user.attr);
        hero.name = user.Name;
        hero.level = user.Level;
        hero.head_frame = user.skin.Count > 0 ? user.skin[0] : 0;
        hero.m_type = SpriteType.SELF;
        hero.team = true;
        hero.exp_offset = user.ExpProgress;
        hero.skill_list.AddRange(SkillHelper.GetFightSkillInfoList(user));
        foreach (EquipData equip in user.EPos)
        {
            if (equip != null && equip.Data != null)
            {
                hero.equip_list.Add(equip.Data.id);
            }
        }
        hero.wing = user.wing;
        hero.jx = EquipHelper.EquipBuffLevel(user.EPos);
        if (user.PUse != null && user.pet != null)
        {
            foreach (int id in user.PUse)
            {
                ValkyrjaInfo pet;
                if (user.pet.TryGetValue(id.ToString(), out pet))
                {
                    hero.god_list.Add(new R3GirlGodInfo { id = id, lv = pet.lv, rank = pet.rank });
                }
            }
        }
        return hero;
    }

    /// <summary>
    /// An arena opponent when no player is found: the player's own strength in a class drawn by
    /// the score, led by the AI under a robot's name.
    /// </summary>
    public static R3HeroInfo BuildArenaRobot(int score)
    {
        UserData user = GameInfo.UserInfo;
        int occ = Mathf.Abs(score) % 6 + 1;
        R3HeroInfo hero = new R3HeroInfo(string.Empty, StaticDatar.G.m_NClass_dic[occ], user.attr);
        hero.name = Single<GameInfo>.Instance.RobotRandomName(score);
        hero.level = user.Level;
        hero.m_type = SpriteType.ENEMY;
        hero.team = false;
        hero.is_robot = true;
        hero.ai_control = true;
        hero.BuildBaseSkill();
        return hero;
    }

    /// <summary>
    /// A teammate for the current dungeon: the first robot of the dungeon robot table whose class
    /// plays one of the wanted parts.
    /// </summary>
    public static R3HeroInfo BuildUnderRobot(List<OccLogicType> types)
    {
        foreach (JDUnderRobot robot in StaticDatar.G.m_UnderRobot_list)
        {
            if (robot.under_id != Single<UnderState>.Instance.current_under_id || !types.Contains(GetLogicTypeFromOcc((OccType)robot.occ)))
            {
                continue;
            }
            List<List<int>> attr = new List<List<int>>();
            foreach (int value in robot.att_list)
            {
                attr.Add(new List<int> { value, 0 });
            }
            R3HeroInfo hero = new R3HeroInfo(string.Empty, StaticDatar.G.m_NClass_dic[robot.occ], attr);
            hero.name = Single<GameInfo>.Instance.RobotRandomName(robot.id);
            hero.level = robot.lv;
            hero.wing = robot.wing;
            hero.equip_list.AddRange(robot.equip_list);
            hero.m_type = SpriteType.TEAMMATE;
            hero.team = true;
            hero.is_robot = true;
            hero.ai_control = true;
            hero.BuildBaseSkill();
            return hero;
        }
        return null;
    }
}
