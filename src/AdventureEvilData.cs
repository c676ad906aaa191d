/*
 * Holds the current boss event state as a shared singleton. The boss monster is looked up in
 * static monster data by the map's boss_id1. The player's damage is read from FightState's tally
 * and cached there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;


public class AdventureEvilData : Single<AdventureEvilData>
{
    public JDbossMap curBossMap;
    public JDevent curEvent;
    public int bossLevel;
    public int curHP;
    public int fullHP;

    public JDMonster curBoss
    {
        get
        {
            JDMonster monster = StaticDatar.G.m_Monster_dic[AdventureEvilData.Instance.curBossMap.boss_id1];
            return monster;
        }
    }
    private List<ButffInfoItem> buffer = null;

    public List<ButffInfoItem> Buffer
    {
        get
        {
            // Created on first read with one default entry, so callers always get a non-empty
            // list.
            if (buffer == null)
            {
                buffer = new List<ButffInfoItem>();
                buffer.Add(new ButffInfoItem());
            }
            return buffer;
        }
    }

    public int dmg
    {
        get
        {
            // A BossDmg of 0 means not yet computed. The player's row, matched by user name, is
            // clamped to 0..(BossInitHp − BossFinishHp). For example, hurt 900 with HP going from
            // 1000 to 400 gives 600.
            if (FightState.Instance.BossDmg == 0)
            {
                for (int i = 0; i < FightState.Instance.tongji_list.Count; ++i)
                {
                    var one = FightState.Instance.tongji_list[i];
                    if (one.name == GameCore.GameInfo.UserInfo.Name)
                    {
                        FightState.Instance.BossDmg = Mathf.Clamp((int)(one.hurt), 0, FightState.Instance.BossInitHp - FightState.Instance.BossFinishHp);
                    }
                }
            }
            return (int)FightState.Instance.BossDmg;
        }
    }
}
