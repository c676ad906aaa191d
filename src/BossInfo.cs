/*
 * Boss panel on the fight screen. Init reads the boss, damage, level and full HP from the club or
 * world-boss source, and Play starts a one-second animation in Update that drains the bar from
 * FightState's initial HP by dmg.
 */
using UnityEngine;

public class BossInfo : MonoBehaviour {

    public UILabel level;
    public UILabel bossName;
    public UILabel attackVal;

    public UISprite progress;
    public UILabel progressVal;

    public int fullHP;

    JDMonster boss;
    int dmg;
    int addLevel;

    float t = -1;

    public void Init()
    {
        switch (Single<FightState>.Instance.currentFightType)
        {
            case FightType.CLUB_FUBEN:
                {
                    boss = Single<UnionInfo>.Instance.fubenState.curStageBoss;
                    dmg = Single<UnionInfo>.Instance.fubenState.dmg;
                    fullHP = Single<GameCore.GameInfo>.Instance.GetMonsterHP(boss.id, 0);
                    addLevel = 0;
                } break;
            case FightType.WORLDBOSS:
                {
                    boss = Single<AdventureEvilData>.Instance.curBoss;
                    dmg = Single<AdventureEvilData>.Instance.dmg;
                    // Adding this to curBoss.level in Init gives back the bossLevel shown in the
                    // lobby.
                    addLevel = Single<AdventureEvilData>.Instance.bossLevel-Single<AdventureEvilData>.Instance.curBoss.level;
					fullHP = Single<AdventureEvilData>.Instance.fullHP;
                } break;
            default:
                { }
                break;
        }

        level.text = "Lv." + (boss.level + addLevel);
        bossName.text = boss.name;
        attackVal.text = dmg.ToString();

        progress.fillAmount = (float)(int)(Single<FightState>.Instance.BossInitHp) / fullHP;

        progressVal.text = (int)(progress.fillAmount * 100) + "%";


        Debug.Log("fullHP:" + fullHP);
    }

    public void Play()
    {
        // A t of -1 means idle; Play starts the animation only when there is damage.
        if (dmg > 0)
            t = 0;
    }

    void Update()
    {
        if (t >= 0)
        {
            t += Time.deltaTime;

            // Example: initial HP 750000, dmg 50000 and full HP 1000000: at t 0.5 the bar shows
            // 725000, which is 72%; at t 1 or later it settles at 70% and stops.
            if (t < 1)
            {
                int remainer = (int)Mathf.Lerp(Single<FightState>.Instance.BossInitHp, Single<FightState>.Instance.BossInitHp - dmg, t);
                progress.fillAmount = (float)remainer / fullHP;
                progressVal.text = (int)(progress.fillAmount * 100) + "%";
            }
            else
            {
                progress.fillAmount = (float)(Single<FightState>.Instance.BossInitHp - dmg) / fullHP;
                progressVal.text = (int)(progress.fillAmount * 100) + "%";

                t = -1;
            }
        }
    }

}
