/*
 * Drives the scripted first battle of the tutorial by reacting to global events that the private
 * constructor subscribes to and Release removes. Plot ids start staged sequences timed with
 * TimerMgr.Wait: re-equipping heroes while the scene is hidden, animating two scene objects with
 * HP loss, and showing monster model 2024 before healing calls. Two flags decide what the next
 * SceneCgFinish does: end the equipment change, end the battle, or both. Each named engine Pause
 * is matched by a Free of the same key later in its sequence.
 */
using System;
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using NetworkFrame;

/// <summary>
/// 新手引导战斗表演控制
/// </summary>
public class FirstBattleController
{
    /// <summary>
    /// Set by the first plot 394 so that sequence runs only once.
    /// </summary>
    bool mIsCollaped = false; 
    /// <summary>
    /// Set by skill 88704; makes the next SceneCgFinish call Finished.
    /// </summary>
    bool mFinishedSkill;
    /// <summary>
    /// True from ChangeModel(0) until EndChangeEquip runs.
    /// </summary>
    bool mChangeEquip = false;

    /// <summary>
    /// Created at plot 392; plot 395, SommerizeAim and ValkyrjaHeal all need it to exist.
    /// </summary>
    GameObject m_nv_go;
    /// <summary>
    /// Cached because GameObject.Find skips inactive objects, so HideScene(false) can only
    /// re-enable roots found while they were active.
    /// </summary>
    GameObject sceneObj;
    GameObject eddmObj;
    GameObject eddObj;

    float CollapsedDelay = 2f;

    /// <summary>
    /// Private, so the handlers are live from the first Instance access until Release.
    /// </summary>
    private FirstBattleController()
    {
        Single<EventManager>.Instance.AddListener<DamageRecord>("SkillCast", SkillCast);
        Single<EventManager>.Instance.AddListener("SceneCgFinish", BattleFinished);

        Single<EventManager>.Instance.AddListener<int>("PlotNext", PlotEventHandler);
        Single<EventManager>.Instance.AddListener("FirstBattleMonsterDead", MonsterDead);
    }

    private static FirstBattleController mInstance = null;
    public static FirstBattleController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new FirstBattleController();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Clearing the singleton means the next Instance access builds a fresh controller with new
    /// subscriptions and reset flags.
    /// </summary>
    public void Release()
	{
        mInstance = null;

        Single<EventManager>.Instance.RemoveListener<DamageRecord>("SkillCast", SkillCast);
        Single<EventManager>.Instance.RemoveListener("SceneCgFinish", BattleFinished);

        Single<EventManager>.Instance.RemoveListener<int>("PlotNext", PlotEventHandler);
        Single<EventManager>.Instance.RemoveListener("FirstBattleMonsterDead", MonsterDead);
    }

    /**
     * 角色走到连线处
     * */
    void MovePlayers()
    {
        // Only acts during the awake guide. Pairs sprite i with AI member i, sets the member to
        // SKILL mode with its own position as destination so it stops, then places sprites with
        // ids 0, 1 and 2 at fixed points.
        if (!Single<GuideCenter>.Instance.IsInAwakeGuide) return;
        List<CoreSprite> list = God.GetSingle().GetEngine().Core.GetSpriteList();
        for (int i = 0; i < list.Count; i++)
        {
            CoreAiBaseMember aiMember = God.GetSingle().GetEngine().Core.GetAiBrain().GetAiMember(i);
            if (aiMember != null)
            {
                aiMember.Mode = CoreAiNormal.Mode.SKILL;
                aiMember.DestinationPos = aiMember.Owner.GetPos();
                aiMember.Owner.StopMove();
            }

            CoreSprite sprite = list[i];
            if (sprite.GetID() == 0)
            {
                sprite.SetPos(new Vector3(-0.1f, 0.25f, -19.3f));
            }
            if (sprite.GetID() == 1)
            {
                sprite.SetPos(new Vector3(-3.1f, 0.26f, -20.6f));
            }
            if (sprite.GetID() == 2)
            {
                sprite.SetPos(new Vector3(1.88f, 0.26f, -20.6f));
            }
        }
    }

    /// <summary>
    /// Skills 88704 and 88703 call ShowGuideJiantou at x = 4.05 and -4.05 and hide it 5 s later;
    /// the hide callback re-checks the engine chain because it may be gone by then.
    /// </summary>
    void SkillCast(DamageRecord record)
    {
        if (record.SkillId == 88704 && !mFinishedSkill)
        {
            mFinishedSkill = true;
        }

        if (record.SkillId == 88704)
        {
            God.GetSingle().GetEngine().Clienter.ShowGuideJiantou(new Vector3(4.05f, 0, 2.69f));
            Single<TimerMgr>.Instance.Wait(5f, () => {
                if (God.GetSingle() != null && God.GetSingle().GetEngine() != null && God.GetSingle().GetEngine().Clienter != null)
                {
                    God.GetSingle().GetEngine().Clienter.HideGuideJiantou();
                }
            });
        }
        if (record.SkillId == 88703)
        {
            God.GetSingle().GetEngine().Clienter.ShowGuideJiantou(new Vector3(-4.05f, 0, 2.69f));
            Single<TimerMgr>.Instance.Wait(5f, () =>
            {
                if (God.GetSingle() != null && God.GetSingle().GetEngine() != null && God.GetSingle().GetEngine().Clienter != null)
                {
                    God.GetSingle().GetEngine().Clienter.HideGuideJiantou();
                }
            });
        }
    }

    void BattleFinished()
    {
        // With both flags set, Finished runs and then EndChangeEquip.
        if (!mFinishedSkill && !mChangeEquip) return;
        if (!Single<GuideCenter>.Instance.IsInAwakeGuide)
            return;
        if (mFinishedSkill)
        {
            Finished();
        }
        if (mChangeEquip)
        {
            EndChangeEquip();
        }
	}

    public void Finished()
    {
        
        // The controller stays subscribed until the StoryControl callback runs Release.
        Single<UIHandler>.Instance.ShowControl("StoryControl&0", (param) =>
        {
            StoryControl so = param.GetComponent<StoryControl>();
            so.SetCallBack(ShowSelectRolePage);
        });
        FightCenter.GetSingle().FightRelease(true);
        SDKManager.OnGameEvent(GameEvent.CLAUSES_END);
    }
    void  ShowSelectRolePage()
    {
        Release();
        Single<UIHandler>.Instance.ShowPage("SelectRolePage&1");
    }

    void PlotEventHandler(int plotId)
    {
        // Rebuilds every configured hero with UseEquip1 false, changes HP after 1.71 s (3 × 0.57)
        // and plays a scene CG; a later SceneCgFinish then reaches EndChangeEquip through
        // mChangeEquip.
        if(plotId == 377)
        {
            FirstBattleHelper.UseEquip1 = false;
            List<JDFirstBattleHero> players = StaticDatar.G.m_FirstBattleHero_list;
            for (int i = 0; i < players.Count; i++)
                ChangeModel(i);

            Single<TimerMgr>.Instance.Wait(3f * 0.57f, () => {
                God.GetSingle().GetEngine().Core.FirstBattleChangeHp();
            });

            Single<GuideHelper>.Instance.PlaySceneCG("Cg_FirstBattle_B_1_a");
        }

        // Each object found hides its torch at once, plays Huai after a delay and is deactivated
        // at delay + 3 s (5 s). The first also applies HP loss and the red screen at 2 s; the
        // second starts at 1.8 s. Missing objects are skipped.
        if (plotId == 394 && !mIsCollaped)
        {
            GameObject zhuzi1 = GameObject.Find("Zhuziposui1");
            GameObject zhuzi2 = GameObject.Find("Zhuziposui2");

            GameObject torch1 = GameObject.Find("FirstBattle_torch (12)");
            GameObject torch2 = GameObject.Find("FirstBattle_torch (13)");

            if (zhuzi1 != null)
            {
                Animation anim1 = zhuzi1.GetComponent<Animation>();
                if (torch1 != null) torch1.SetActive(false);

                //保证动画的播放是在暗场中
                Single<TimerMgr>.Instance.Wait(CollapsedDelay, () =>
                {
                    anim1.Play("Huai");
                    God.GetSingle().GetEngine().Core.FirstWarHpDown();
                    God.GetSingle().GetEngine().Clienter.GetFightPage().ShowRedScreen(-2);
                });
                Single<TimerMgr>.Instance.Wait(CollapsedDelay + 3f, () =>
                {
                    zhuzi1.SetActive(false);
                });
            }
            if (zhuzi2 != null)
            {
                Animation anim2 = zhuzi2.GetComponent<Animation>();
                if (torch2 != null) torch2.SetActive(false);

                Single<TimerMgr>.Instance.Wait(CollapsedDelay - 0.2f, () =>
                {
                    anim2.Play("Huai");
                });
                Single<TimerMgr>.Instance.Wait(CollapsedDelay + 3f, () =>
                {
                    zhuzi2.SetActive(false);
                });
            }
            mIsCollaped = true;
        }
        
        if(plotId == 385)
        {
            // Returns the camera to FIGHT mode on the player's object, then reuses MonsterDead's
            // camera detail values.
            MainCamera.GetSingle().SetInfo(God.GetSingle().GetEngine().Clienter.GetSelf().GetGo(), CameraMode.FIGHT, God.GetSingle().GetEngine().Clienter.GetHolder() , true, 2f);

            MonsterDead();
        }

        if(plotId == 392)
        {
            // Loads the model hidden, at triple scale, turned -180 degrees about y, without its
            // shadow child; the engine stays paused under FB_CALL_VALKYRJA until
            // AfterCallValkyrja's timer frees it.
            m_nv_go = AvatarBank.GetSingle().GetMonsetrModel(2024, "Sprite", false, false, true);
            Transform shadow = m_nv_go.transform.FindChild("Body_shadow(Clone)");
            if(shadow != null){
                shadow.gameObject.SetActive(false);
            }
            m_nv_go.transform.localScale = new Vector3(3f, 3f, 3f);

            //镜头对上之后设置位置
            m_nv_go.transform.position = new Vector3(0, 13.72f, -4.27f);
            m_nv_go.transform.rotation = Quaternion.Euler(0, -180, 0);

            m_nv_go.SetActive(false);

            God.GetSingle().GetEngine().Clienter.GetFightPage().CloseRedScreen();

            God.GetSingle().GetEngine().Pause("FB_CALL_VALKYRJA", true, true, false);

            SommerizeAim();
        }

        if(plotId == 395)
        {
            // Reparents the camera to the first_summorize animation so it follows that clip; after
            // the clip's length, AfterCallValkyrja restores it.
            m_nv_go.GetComponent<Animation>().Play("Skill"); 
            SoundMgr.GetSingle().play_se("nvwushen_shu", false,0f,false);
            FxMgr.GetSingle().PlayOneShot("Valkyrie_MS_attack_001",m_nv_go.transform.position,m_nv_go.transform.rotation,-1,5f,-1,-1,-1);

            GameObject summorize = GameObject.Find("first_summorize");
            Animation anim = summorize.GetComponent<Animation>();
            MainCamera.GetSingle().mCameraTransform.parent = anim.transform;
            MainCamera.GetSingle().mCameraTransform.localPosition = Vector3.zero;
            MainCamera.GetSingle().mCameraTransform.localScale = Vector3.zero;
            MainCamera.GetSingle().mCameraTransform.localRotation = Quaternion.identity;

            anim.Play();
            float len = anim.clip.length;
            Single<TimerMgr>.Instance.Wait(len, () => 
            {
                AfterCallValkyrja();
                God.GetSingle().GetEngine().Free("FB_CALL_VALKYRJA");
            });
        }
    }

    void MonsterDead()
    {
        MainCamera.GetSingle().GetFightLogic().UpdateDetailInfo2(new Vector3(0, -2.36f, -0.28f),new Vector3(-28, 0, 0), 1, true);
    }

    void AddValkyrja()
    {
        GameObject fightPage = Single<UIHandler>.Instance.GetPage("FightPage");
        if (fightPage != null)
        {
            FightPage view = fightPage.GetComponent<FightPage>();

            view.ShowValkyrjaEffect();
            Single<TimerMgr>.Instance.Wait(4.2f - 0.4f, () =>
            {
                view.GetSkillBar().m_god.gameObject.SetActive(true);
            });
        }
    }

    /// <summary>
    /// After 1.3 s (1.2 + 0.1) the camera has reached SummorzePoint and the model appears with
    /// Skill3; ValkyrjaHeal follows 0.7 s later, at 2.0 s overall.
    /// </summary>
    void SommerizeAim()
    {
        GameObject point = GameObject.Find("SummorzePoint");
        MainCamera.GetSingle().SetInfo(point, CameraMode.FIRSTBATTLE_SUMMORIZE, null, false, 1.2f + 0.1f);
        
        Single<TimerMgr>.Instance.Wait(1.2f + 0.1f, () => 
        {
            m_nv_go.SetActive(true);
            m_nv_go.GetComponent<Animation>().Play("Skill3");
            SoundMgr.GetSingle().play_se("nvwushen_shu1", false, 0f, false);

            //召唤动画播放完毕之后播放召唤后动画
            Single<TimerMgr>.Instance.Wait(0.7f, () => {
                ValkyrjaHeal(null);
            });
        });
    }

    bool AnimEnd()
    {
        return !m_nv_go.GetComponent<Animation>().IsPlaying("Skill3");
    }


    void ValkyrjaHeal(object data)
    {
        // Blend does not stop Skill3 the way Play would. The rest matches plot 395; data is not
        // read.
        m_nv_go.GetComponent<Animation>().Blend("Skill");
        SoundMgr.GetSingle().play_se("nvwushen_shu",false,0f,false);
        FxMgr.GetSingle().PlayOneShot("Valkyrie_MS_attack_001",m_nv_go.transform.position,m_nv_go.transform.rotation,-1,5f,-1,-1,-1);


        GameObject summorize = GameObject.Find("first_summorize");
        Animation anim = summorize.GetComponent<Animation>();
        MainCamera.GetSingle().mCameraTransform.parent = anim.transform;
        MainCamera.GetSingle().mCameraTransform.localPosition = Vector3.zero;
        MainCamera.GetSingle().mCameraTransform.localScale = Vector3.zero;
        MainCamera.GetSingle().mCameraTransform.localRotation = Quaternion.identity;

        anim.Play();
        float len = anim.clip.length;
        Single<TimerMgr>.Instance.Wait(len, () => 
        {
            AfterCallValkyrja();
            God.GetSingle().GetEngine().Free("FB_CALL_VALKYRJA");
        });
    }

    void AfterCallValkyrja()
    {
        // Saves the camera's world pose before reparenting it and switching to FIGHT mode, forces
        // one fight-logic update, then writes the pose back so the camera starts from where the
        // clip left it.
        Vector3 position = MainCamera.GetSingle().mCameraTransform.position;
        Quaternion rotation = MainCamera.GetSingle().mCameraTransform.rotation;
        MainCamera.GetSingle().mCameraTransform.parent = MainCamera.GetSingle().mSkillNode;
        MainCamera.GetSingle().SetInfo(God.GetSingle().GetEngine().Clienter.GetSelf().GetGo(), CameraMode.FIGHT, God.GetSingle().GetEngine().Clienter.GetHolder(), true, 2f);

        if(MainCamera.GetSingle().GetFightLogic() != null)
        {
            MainCamera.GetSingle().GetFightLogic().Update(true);
        }
        MainCamera.GetSingle().mCameraTransform.position = position;
        MainCamera.GetSingle().mCameraTransform.rotation = rotation;

        MainCamera.GetSingle().GetFightLogic().UpdateDetailInfo2(new Vector3(0, -2.36f, -0.28f), new Vector3(-28, 0, 0), 1,true);
        FxMgr.GetSingle().PlayOneShot("First_battle_nvwushen_001", new Vector3(0,12.58f,-3.63f), Quaternion.identity);

        God.GetSingle().GetEngine().Core.FirstBattleValkyrjaHeal();

        List<JDFirstBattleHero> players = StaticDatar.G.m_FirstBattleHero_list;
        
        // After 1.5 s each hero index gets a heal effect on its client sprite; FirstWarHeal runs
        // once, 0.2 s later, on index 0.
        Single<TimerMgr>.Instance.Wait(1.5f, () => 
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (i == 0)
                {
                    Single<TimerMgr>.Instance.Wait(0.2f, () => { God.GetSingle().GetEngine().Core.FirstWarHeal(); });
                }
                ClientSprite s = God.GetSingle().GetEngine().Clienter.GetSprite(i);
                FxMgr.GetSingle().PlayOneShot("Normal_ungroundcity_heal", s.GetPos(), s.GetGo().transform.rotation);
            }
        });
    }

    void ChangeModel(object spriteId)
    {
        // spriteId must be a boxed int index into the hero list. Each call increments
        // LeftPlayerId; stats from attr2 apply at 1.7 s and the model swap at 1.9 s.
        int i = (int)spriteId;

        JDFirstBattleHero p = StaticDatar.G.m_FirstBattleHero_list[i];
        
        JDNClass data = StaticDatar.G.m_NClass_dic[p.id];
        Single<FightState>.Instance.LeftPlayerId++;
        R3HeroInfo _hero_info = FirstBattleHelper.GetHeroInfo(p , FirstBattleHelper.UseEquip1);

        ClientSprite s = God.GetSingle().GetEngine().Clienter.GetSprite(i);
        CoreSprite cs = God.GetSingle().GetEngine().Core.GetSprite(i);

        ClientSprite cc = God.GetSingle().GetEngine().Clienter.GetSprite(i);
        Single<TimerMgr>.Instance.Wait(1.7f, () => {
            Single<TimerMgr>.Instance.Wait(0.2f, () => { s.ChangeModel(_hero_info); });
            for (int j = 0; j < p.attr2.Count; j++)
            {
                cs.UpdateAtt(p.attr2[j].id, p.attr2[j].val);
            }
        });

        // Only index 0 pauses under FB_CHANGE_EQUIP and hides the scene at 0.5 s, so the swaps
        // happen while the scene is hidden.
        if(i == 0)
        {
            God.GetSingle().GetEngine().Pause("FB_CHANGE_EQUIP", true, true, false);
            mChangeEquip = true;
            Single<TimerMgr>.Instance.Wait(0.5f, () => { HideScene(true); });
        }
    }

    /// <summary>
    /// hide true deactivates the three roots and false reactivates them; roots not found are
    /// skipped.
    /// </summary>
    void HideScene(bool hide)
    {
        if (sceneObj == null)
        {
            sceneObj = GameObject.Find("Artist");
        }

        if (sceneObj != null)
        {
            sceneObj.SetActive(!hide);
        }

        if (eddmObj == null)
        {
            eddmObj = GameObject.Find("effects_mesh");
        }
        if (eddmObj != null)
        {
            eddmObj.SetActive(!hide);
        }

        if (eddObj == null)
        {
            eddObj = GameObject.Find("effects");
        }

        if (eddObj != null)
        {
            eddObj.SetActive(!hide);
        }
    }

    void EndChangeEquip()
    {
        // Uses the same save, update and restore of the camera pose as AfterCallValkyrja, then
        // zeroes the detail offset.
        Vector3 position = MainCamera.GetSingle().mCameraTransform.position;
        Quaternion rotation = MainCamera.GetSingle().mCameraTransform.rotation;

        God.GetSingle().GetEngine().Free("FB_CHANGE_EQUIP");
        MainCamera.GetSingle().SetInfo(God.GetSingle().GetEngine().Clienter.GetSelf().GetGo(), CameraMode.FIGHT, God.GetSingle().GetEngine().Clienter.GetHolder(), true, 2f);

        if (MainCamera.GetSingle().GetFightLogic() != null)
        {
            MainCamera.GetSingle().GetFightLogic().Update(true);
        }
        MainCamera.GetSingle().mCameraTransform.position = position;
        MainCamera.GetSingle().mCameraTransform.rotation = rotation;

        MainCamera.GetSingle().GetFightLogic().UpdateDetailInfo2(new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1.2f, true);
        HideScene(false);
        // Cleared so a later SceneCgFinish does not repeat this.
        mChangeEquip = false;
    }
}
