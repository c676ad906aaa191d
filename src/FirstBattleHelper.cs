/*
 * Runs the scripted opening battle: it fills the shared fight state from first-battle
 * configuration and hands control to the fight center, and tears the battle down when the player
 * confirms a skip. FirstBattle builds each preset hero with the GetHeroInfo extension. That method
 * adds class base attributes scaled by level to per-hero bonuses in a 60-slot table, then attaches
 * equipment and skills. FirstBattle increments LeftPlayerId before each hero is built because
 * GetHeroInfo reads it as the hero's id. ShowConfirmDialog reaches EndBattle only on "confirm".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public static class FirstBattleHelper
{
    /// <summary>
    /// Raised by FirstBattle when the opening battle starts.
    /// </summary>
    public static bool InFirstBattle = false;

    /// <summary>
    /// When true, heroes use their equip1 list with jx 0; when false, their equip list with jx 60.
    /// </summary>
    public static bool UseEquip1 = true;

    public static void FirstBattle()
    {   
        InFirstBattle = true;
        FirstBattleController ctr = FirstBattleController.Instance;

        var lvDic = StaticDatar.G.m_FirstBattle_dic;
        Single<FightState>.Instance.Scene = lvDic["scene"].val;
        Single<FightState>.Instance.Map = lvDic["map"].val;
        Single<FightState>.Instance.currentFightType = FightType.FIRSTBATTLE;
        Single<FightState>.Instance.RightHeroList = new List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
        var heroList = StaticDatar.G.m_FirstBattleHero_list;
        for (int i = 0; i < heroList.Count; i++)
        {
            var cfg = heroList[i];
            var nc = StaticDatar.G.m_NClass_dic[cfg.id];
            // Incremented before GetHeroInfo, which assigns this value as the hero id, so heroes
            // get consecutive ids.
            Single<FightState>.Instance.LeftPlayerId++;
            R3HeroInfo h3 = cfg.GetHeroInfo(UseEquip1);
            // The first configured hero becomes the player's own sprite, and the rest stay
            // TEAMMATE.
            if (i == 0)
            {
                h3.m_type = SpriteType.SELF;
            }
            Single<FightState>.Instance.LeftHeroList.Add(h3);

        }
        FightCenter.GetSingle().Play(FightType.FIRSTBATTLE, 0f);
        Single<UIHandler>.Instance.ShowControl("FirstBattleStoryControl", (go) => UIEventListener.Get(go.transform.Find("SkipButton").gameObject).onClick = (btn) => ShowConfirmDialog());

        SDKManager.OnGameEvent(GameEvent.CLAUSES_START);
    }

    public static R3HeroInfo GetHeroInfo(this JDFirstBattleHero heroInfo, bool equip1)
    {
        List<List<int>> attrList = new List<List<int>>();
        // Each slot is a pair whose first entry accumulates the value, and attribute ids of 60 or
        // more are ignored below.
        for (int i = 0; i < 60; i++)
        {
            List<int> a = new List<int>();
            a.Add(0);
            a.Add(0);
            attrList.Add(a);
        }

        JDNClass nClass = StaticDatar.G.m_NClass_dic[heroInfo.id];
        for (int i = 0; i < nClass.initAttr.Count; i++)
        {
            int id = nClass.initAttr[i].id;
            if (attrList.Count > id)
            {
                // With initValue 100, grow 2.5 and lv 10 the sum is 125, and the cast truncates
                // any fraction.
                float int_num = nClass.initAttr[i].initValue + nClass.initAttr[i].grow * heroInfo.lv;
                attrList[id][0] += (int)int_num;
            }
        }

        for (int i = 0; i < heroInfo.attr.Count; i++)
        {
            int id = heroInfo.attr[i].id;
            if (attrList.Count > id)
            {
                int val = heroInfo.attr[i].val;
                attrList[id][0] += val;
            }
        }

        R3HeroInfo h3 = new R3HeroInfo(string.Empty, nClass, attrList);
        h3.equip_list = equip1 ? heroInfo.equip1 : heroInfo.equip;
        h3.id = h3.id;
        h3.team = true;
        h3.m_type = SpriteType.TEAMMATE;
        h3.init_mp = h3.max_mp;
        h3.jx = equip1 ? 0 : 60;
        h3.ioe = 10;
        h3.level = heroInfo.lv;
        h3.wing = heroInfo.wing;
        h3.name = heroInfo.name;

        for (int i = 0; i < heroInfo.skill.Count; i++)
        {
            R3FightSkillInfo skill = new R3FightSkillInfo();
            // Skill ids are the hero id times 10000 plus position, so hero 6's fifth skill gives
            // 60005, which is remapped to 80000.
            skill.id = (ObscuredInt)(heroInfo.id * 10000 + i + 1);
            if (skill.id == (ObscuredInt)60005)
            {
                skill.id = (ObscuredInt)80000;
            }
            skill.fw = (ObscuredInt)SkillHelper.GetSkillRuneId(skill.id, heroInfo.skill[i]);
            skill.lv = (ObscuredInt)(1);
            h3.skill_list.Add(skill);
        }
        // Takes the id that FirstBattle just incremented.
        h3.id = Single<FightState>.Instance.LeftPlayerId;
        return h3;
    }

    static GameCore.StringCallBack skipCallBack;

    private static void EndBattle()
    {
        // Teardown frees the battle's resources and releases the fight before the character
        // selection page opens.
        God.GetSingle().GetEngine().Free("FirstBattle");

        Single<UIHandler>.Instance.HideControl("FirstBattleStoryControl");
        FightCenter.GetSingle().FightRelease(true);
        Single<GuideHelper>.Instance.ResetFightPage();
        Single<UIHandler>.Instance.ShowPage("SelectRolePage&1");

        SDKManager.OnGameEvent(GameEvent.CLAUSES_END);
    }

    public static void ShowConfirmDialog()
    {
        Single<GameCore.UIHandler>.Instance.ShowDialog(GameCore.DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("FirstBattleSkipHint"), (msg) =>
        {
            // Any other answer leaves the battle running.
            if (msg == "confirm")
            {
                EndBattle();
            }
        }, string.Empty);
    }

}
