/*
 * Marks a boss death by storing the boss object as the last boss and setting its header to dead.
 * In UNDER fights it also plays the raid's death dialogue once per UID and boss sid, and frees
 * resources when LowMem is set, before setting m_finish.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using UnityEngine;

public class RaBossDead : IAction
{
    ObscuredInt m_id;

    public RaBossDead(int id)
    {
        m_id = id;
    }

    public override void DoLogic()
    {
        Single<FightState>.Instance.LastBoss = m_client_engine.GetSprite(m_id).GetGo();
        m_client_engine.GetFightPage().m_boss_header.Dead();

        int sid = m_client_engine.GetSprite(m_id).GetRawInfo().sid;
        if (Single<FightState>.Instance.currentFightType == FightType.UNDER)
        {
            int showspeak = PlayerPrefs.GetInt(GameInfo.UID + "BossShowSpeak" + sid, 0);
            if (showspeak == 0)
            {
                var raid = StaticDatar.G.m_raid_dic[Single<UnderState>.Instance.current_under_id];
                // The dialogue is picked by kill count minus one, so the second boss killed reads
                // boss_dead_talk[1].
                var plotid = raid.boss_dead_talk[(int)Single<UnderState>.Instance.UnderKillBossNum - 1];
                if (Single<GuideCenter>.Instance.HasPlots(plotid))
                {
                    PlotControl.Instance.SetInfo(plotid, null, true, false);
                }
                // The flag is set even when no plot exists, so this lookup is skipped on later
                // deaths of the same boss.
                PlayerPrefs.SetInt(GameInfo.UID + "BossShowSpeak" + sid, 1);
            }
            if (GameCore.Config.LowMem)
            {
                ResMgr.GetSingle().ReleaseResources();
                Single<GameCore.UIHandler>.Instance.ClearMemoryImmediately();
            }
        }
        m_finish = true;
    }
}
