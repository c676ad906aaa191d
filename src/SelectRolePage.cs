/*
 * Drives the character select and create screen: it shows one career at a time, either the
 * player's existing role for that career in its equipped gear or a preview suit for creating one,
 * and lets the player log in with or register a role. RefreshView is the entry point; it fetches
 * the server role list once through RoleListGot, then Init calls SwitchCareer, which builds the
 * avatar, hides it and reveals it after a short timer with animation, sounds and an effect. Career
 * and suit changes rebuild the avatar, and ResetState cancels the named timers they start.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using ResourceLoad;
using UnityEngine;
using NetworkFrame;


/// <summary>
/// Page view whose UIComponent fields are bound by child name in Awake; the public fields are not
/// bound there.
/// </summary>
public class SelectRolePage : View
{
    [UIComponent("SelectButton")]
    UIButton mSelectButton;

    [UIComponent("CreateButton")]
    UIButton mCreateButton;

    [UIComponent("RoleNameLabel")]
    UILabel mRoleNameLabel;

    public TweenAlpha tween;
    public UIPanel panel;
    public UIInput mNameInput;

    GameObject m_avatar_go;
    ModelView modelView;
    public GameObject createRoleNode;
    public GameObject hasRoleNode;

    public UILabel EnglishName,EnglishName2,Name,info;
    public UILabel roleName, roleLevel;
    public UIButton LeftBtn, RightBtn;
    public UILabel EquipName;


    bool anim = true;
    GameObject eff;
    GameObject roleEff;
    bool firstLood = true;
    bool hasSendNamingEvent;
    List<object> mRoleModelList = new List<object>();


    void Awake()
    {
        // Binds each UIComponent-tagged field to its named child, so it must run before the button
        // callbacks below touch those fields.
        UIComponentAttribute.InitComponents(gameObject, this);


        EventDelegate.Set(mSelectButton.onClick, OnLogin);
        EventDelegate.Set(mCreateButton.onClick, OnCreate);
        // Creates the shared menubar under this page; its back action routes to OnBack.
        Menubar menu = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components) as Menubar;
        menu.SetBack(OnBack);

        // ModelView is handed the new avatar transform each time SwitchSuit or SwitchCareer builds
        // one.
        modelView = gameObject.AddComponent<ModelView>();
        
        // Sets up the name input with the same NameLimit that OnCreate and OnDynamicName check.
        Single<Utility>.Instance.InitBlackUIInput(mNameInput, Localization.Get(4083), Single<GameInfo>.Instance.NameLimit);

        // Paired with the RemoveListener in OnDestroy; the int overload of SwitchCareer receives
        // the career id.
        Single<EventManager>.Instance.AddListener<int>("SwitchCareer", SwitchCareer);

        // Fills career buttons in table order; careers must hold at least as many entries as
        // m_NClass_list, or the indexer throws.
        int index = 0;
        foreach (JDNClass nclass in StaticDatar.G.m_NClass_list)
        {
            careers[index].SetInfo(nclass);
            index++;
        }

        // Activates children whose names end in _cn for the CN and TW locales and those ending in
        // _en otherwise; children with neither suffix are left as they are.
        switch (Config.CurLocal)
        {
            case Local.Local_CN:
            case Local.Local_TW:
                foreach (Transform go in this.transform)
                {
                    if (go.name.EndsWith("_cn"))
                        go.gameObject.SetActive(true);
                    else if (go.name.EndsWith("_en"))
                        go.gameObject.SetActive(false);
                }
                break;
            default:
                foreach (Transform go in this.transform)
                {
                    if (go.name.EndsWith("_cn"))
                        go.gameObject.SetActive(false);
                    else if (go.name.EndsWith("_en"))
                        go.gameObject.SetActive(true);
                }
                break;
        }


    }

    /// <summary>
    /// Zero-based suit index, kept within 0..max-1 by OnLeft and OnRight; the suit table key adds 1
    /// to it.
    /// </summary>
    int curSuelIndex =6;

    int max = 7;
    public void OnLeft()
    {
        // Adding max before the modulo keeps the result non-negative: from 0 this gives (0 - 1 +
        // 7) % 7 = 6, wrapping to the last suit.
        curSuelIndex = (curSuelIndex - 1 + max) % max;
        SwitchSuit();
    }

    public void OnRight()
    {
        curSuelIndex = (curSuelIndex + 1) % max;
        SwitchSuit();
    }
    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("SwitchCareer", SwitchCareer);
    }

    /// <summary>
    /// Rebuilds the preview avatar with the newly selected suit. ResetState runs first so pending
    /// intro timers are cancelled before the old avatar is released.
    /// </summary>
    void SwitchSuit()
    {
        ResetState();
        if (m_avatar_go != null)
        {
            AvatarBank.GetSingle().ReleaseGo(m_avatar_go);
        }

        // Switching the effect off and back on restarts it.
        if (this.eff != null)
        {
            this.eff.SetActive(false);
            this.eff.SetActive(true);
        }
        SoundMgr.GetSingle().play_se("ui_lowsuccess", false);
        // Suit rows are keyed by career * 1000 + suit index + 1, so career 3 with curSuelIndex 6
        // reads row 3007.
        JDSuitShow show = StaticDatar.GetSingle().m_SuitShow_dic.GetElement(Single<SelectServerState>.Instance.curCareer * 1000 + curSuelIndex + 1);

        this.m_avatar_go = MonoSingle<UIScene>.Instance.GetAvatar(Single<SelectServerState>.Instance.curCareer, show.elist, 0, Vector3.zero,show.wing);
        Transform avatar = this.m_avatar_go.transform;
        modelView.model = avatar;
        // Places the avatar at the CreatePos anchor from the lobby config, the same placement
        // SwitchCareer uses.
        avatar.localPosition = LobbyConfig.GetSingle().BuildDic["CreatePos"].localPosition;
        avatar.localScale = Vector3.one;
        avatar.rotation = LobbyConfig.GetSingle().BuildDic["CreatePos"].localRotation;


        RefreshBtns();
    }

    /// <summary>
    /// Shows the suit's equipment-set name, or the localized fallback text when that set has no
    /// name; it uses the same suit key as SwitchSuit.
    /// </summary>
    void RefreshBtns()
    {
        JDSuitShow show = StaticDatar.GetSingle().m_SuitShow_dic.GetElement(Single<SelectServerState>.Instance.curCareer * 1000 + curSuelIndex + 1);

        if (string.IsNullOrEmpty(StaticDatar.GetSingle().m_equipSuit_dic.GetElement(show.suit_id).name))
        {
            EquipName.text = Localization.Get(4887);
        }
        else
        {
            EquipName.text = StaticDatar.GetSingle().m_equipSuit_dic.GetElement(show.suit_id).name;
        }
    }

    void OnEnable()
    {
        Single<GuideCenter>.Instance.ResetGuide();
    }

    /// <summary>
    /// Returns to the server page: input stays blocked for the whole sequence, the panel fades out,
    /// the camera goes to login mode at 0.5 s, and at 2 s the server page is shown and input
    /// released.
    /// </summary>
    void OnBack()
    {
        Single<TimerMgr>.Instance.Remove("open_gyro_event");
        MainCamera.GetSingle().gyroControl.enabled = false;
        Blocker.Instance.Block = true;
        // Alpha is forced to 1 so the reverse tween starts from fully visible.
        panel.alpha = 1;
        tween.Play(false);
        if (m_avatar_go != null)
        {
            AvatarBank.GetSingle().ReleaseGo(m_avatar_go);
        }

        // Both timers are unnamed, so ResetState cannot cancel them.
        Single<TimerMgr>.Instance.Wait(0.5f, delegate
        {
            MainCamera.GetSingle().SetInfo(null, CameraMode.LOGIN, null, false, 2f);
        });

        Single<TimerMgr>.Instance.Wait(2f, delegate 
        {
            Single<UIHandler>.Instance.ShowPage("ServerPage&1");
            Blocker.Instance.Block = false;
        });
    }

    public override bool UISound
    {
        get { return false; }
    }

    /// <summary>
    /// Each call reruns LoadDengLu; the role list is requested from the server only while
    /// SelectServerState holds none, otherwise Init runs directly.
    /// </summary>
    public override void RefreshView()
    {

        mRoleModelList.Clear();
        GameInfo.LoadDengLu(true, delegate
        {
            // A non-empty page argument marks a fresh entry, so the panel starts hidden and Init
            // plays the tween in.
            if (!string.IsNullOrEmpty(arg))
            {
                panel.alpha = 0;
            }
            else
            {
                panel.alpha = 1;
            }

            if (Single<SelectServerState>.Instance.RoleList == null)
            {
                MainCamera.GetSingle().SetInfo(null, CameraMode.CREATE, null, true, 1f);

                NetworkArgument arg = new NetworkArgument();
                arg.AddParam("sid", Single<SelectServerState>.Instance.CurSID.ToString());
                arg.AddParam("oid", GameInfo.OID);

                // RoleListGot handles the reply and continues to Init.
                NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, arg, RoleListGot);
            }
            else
            {
                Init();

            }
        });

        Config.SetViewSize();
    }

	/// <summary>
	/// Stores the role list, using an empty list when the reply has none, so RoleList is non-null
	/// afterwards; later refreshes then skip the request and RoleRegistered can append to it.
	/// </summary>
	void RoleListGot(uint id, object msg)
	{
		ServerListMsg servMsg = msg as ServerListMsg;

        GameInfo.UID = Single<SelectServerState>.Instance.CurUID;
        if(servMsg.data != null)
        {
            Single<SelectServerState>.Instance.RoleList = servMsg.data;
        }
        else
        {
            Single<SelectServerState>.Instance.RoleList = new List<ServerRoleInfo>();
        }

        Init();
	}

    /// <summary>
    /// Stops sounds, cancels the named timers used by the career intro, releases input blocking,
    /// and hides the current avatar and role effect.
    /// </summary>
    void ResetState()
    {
        SoundMgr.GetSingle().stop_se();
        Single<TimerMgr>.Instance.Remove("SWITCH_CAREER");
        Single<TimerMgr>.Instance.Remove("SKILLSOUND");
        Single<TimerMgr>.Instance.Remove("SKILLSOUND2");

        Single<TimerMgr>.Instance.Remove("SKILLSOUND3");
        Single<TimerMgr>.Instance.Remove("SKILLSOUND4");
       
        Single<TimerMgr>.Instance.Remove("CAMERA_SHAKE");
        Single<TimerMgr>.Instance.Remove("RoleEffEnd");
        Single<TimerMgr>.Instance.Remove("BLockInputProxy");
        Blocker.Instance.Block = false;
        InputProxy.BlockInput = false;

        if (m_avatar_go != null)
        {
            m_avatar_go.SetActive(false); 
        }   
        if (roleEff != null)
        {
            roleEff.SetActive(false); 
        }
    }

    /// <summary>
    /// With no page argument it only refreshes the career; otherwise it also plays the entry tween,
    /// puts the camera in create mode with gyro on, and clears the argument so later calls from
    /// career switches skip this setup.
    /// </summary>
    void Init()
    {
        if (string.IsNullOrEmpty(arg))
        {
            SwitchCareer();    
        }
        else
        {
            if (tween != null)
            {
                tween.ResetToOriginer();
                tween.Play(true);
            }

            SwitchCareer();
            MainCamera.GetSingle().ClearCameraAnim();
            MainCamera.GetSingle().SwitchRender(true);
            MainCamera.GetSingle().SetInfo(null, CameraMode.CREATE, null, true, 1f);
            MainCamera.GetSingle().gyroControl.enabled = true;
            arg = string.Empty;
        }
       
    }

    /// <summary>
    /// Rebuilds the view for curCareer: releases the old avatar, fills texts from the career table,
    /// and builds either the existing role in its gear or the selected preview suit. The new avatar
    /// is placed, hidden by ResetState and shown 0.2 s later with its intro; calling again within
    /// that window cancels the pending intro.
    /// </summary>
    void SwitchCareer()
    {
        Flower.Instance.Show();
        if (m_avatar_go != null)
        {
            AvatarBank.GetSingle().ReleaseGo(m_avatar_go);
        }

        if (this.eff != null)
        {
            this.eff.SetActive(false);
            this.eff.SetActive(true);
        }
        SoundMgr.GetSingle().play_se("ui_lowsuccess", false);

        JDNClass nclass = StaticDatar.GetSingle().m_NClass_dic.GetElement(Single<SelectServerState>.Instance.curCareer);
        EnglishName.text = nclass.endes;
        EnglishName2.text = nclass.endes;
        Name.text = nclass.name;
        info.text = nclass.des;



        // When a role exists for this career its id becomes CurUID, which OnLogin uses.
        ServerRoleInfo role = Single<SelectServerState>.Instance.GetRoleByCareer(Single<SelectServerState>.Instance.curCareer);

        if (role != null)
        {
            createRoleNode.SetActive(false);
            hasRoleNode.SetActive(true);

            roleName.text = role.name;
            roleLevel.text = "Lv" + role.lv;
            List<int> avatarList = new List<int>();
			// Collects item ids from equipped slots, skipping empty slots and slots without data;
			// the full EPos list also goes to EquipBuffLevel.
			for (int i = 0; i < role.EPos.Count; i++)
            {
				EquipData edata = role.EPos[i];
				if (role.EPos[i] != null && role.EPos[i].Data != null)
                {	
					avatarList.Add(role.EPos[i].Data.id);
                }
            }
            Single<SelectServerState>.Instance.CurUID = role._id;

            this.m_avatar_go = MonoSingle<UIScene>.Instance.GetAvatar(role.zhiye, avatarList, EquipHelper.EquipBuffLevel(role.EPos), Vector3.left * 0.5f,role.wing);
        }
        else
        {
            createRoleNode.SetActive(true);
            hasRoleNode.SetActive(false);

            JDSuitShow show = StaticDatar.GetSingle().m_SuitShow_dic.GetElement(Single<SelectServerState>.Instance.curCareer * 1000 + curSuelIndex + 1);

            this.m_avatar_go = MonoSingle<UIScene>.Instance.GetAvatar(Single<SelectServerState>.Instance.curCareer, show.elist,0,Vector3.zero,show.wing);
        }


        // Must follow the avatar build: it cancels the previous intro timers and hides the new
        // avatar until the timer below shows it.
        ResetState();

        foreach (var unit in this.careers)
        {
            unit.UpdateSate(); 
        }
        RefreshBtns();
        Transform avatar = this.m_avatar_go.transform;
        modelView.model = avatar;
        avatar.localPosition = LobbyConfig.GetSingle().BuildDic["CreatePos"].localPosition;
        avatar.localScale = Vector3.one;
        avatar.rotation = LobbyConfig.GetSingle().BuildDic["CreatePos"].localRotation;

        // Naming the timer SWITCH_CAREER lets ResetState cancel it if the career changes before it
        // fires.
        Single<TimerMgr>.Instance.Wait("SWITCH_CAREER", 0.2f, delegate
        {
            (Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower).Hide();
            this.m_avatar_go.SetActive(true);
            // Without a CreateAnim the avatar just appears, with no animation, sounds or effect.
            if (!string.IsNullOrEmpty(nclass.CreateAnim))
            {
                Animation anim = this.m_avatar_go.GetComponent<Animation>();
                anim[nclass.CreateAnim].speed = 1f;

				// A Login clip on the model takes precedence over the table's CreateAnim; either
				// way Safe_Idle is queued to follow.
				if (anim.GetClip("Login") != null){
					anim.CrossFade("Login");
				}
				else{
					anim.CrossFade(nclass.CreateAnim);
				}
               
                anim.CrossFadeQueued("Safe_Idle");

                // Each sound waits its own delay; sound2 to sound4 are skipped when empty, and
                // every timer name here is one ResetState removes.
                Single<TimerMgr>.Instance.Wait("SKILLSOUND",nclass.delay, delegate
                {
                    SoundMgr.GetSingle().play_se(nclass.sound, false);
                });

                if (!string.IsNullOrEmpty(nclass.sound2))
                {
                    Single<TimerMgr>.Instance.Wait("SKILLSOUND2", nclass.delay2, delegate
                    {
                        SoundMgr.GetSingle().play_se(nclass.sound2, false);
                    });
                }
                if (!string.IsNullOrEmpty(nclass.sound3))
                {
                    Single<TimerMgr>.Instance.Wait("SKILLSOUND3", nclass.delay3, delegate
                    {
                        SoundMgr.GetSingle().play_se(nclass.sound3, false);
                    });
                }
                if (!string.IsNullOrEmpty(nclass.sound4))
                {
                    Single<TimerMgr>.Instance.Wait("SKILLSOUND4", nclass.delay4, delegate
                    {
                        SoundMgr.GetSingle().play_se(nclass.sound4, false);
                    });
                }
                string name = string.Empty;
                // Careers not listed fall to the default and use the warrior effect.
                switch (Single<SelectServerState>.Instance.curCareer)
                {
                    case (int)OccType.WARRIOR:
                    default:
                        name = "UI_Warrior_Show_01";
                        break;
                    case (int)OccType.PALADIN:
                        name = "UI_Paladin_Show_01";
                        break;
                    case (int)OccType.RUGUE:
                        name = "UI_Rogue_Show_01";
                        break;
                    case (int)OccType.HUNTER:
                        name = "UI_Hunter_Show_01";
                        break;
                    case (int)OccType.MAGE:
                        name = "UI_Mage_Show_01";
                        break;
                    case (int)OccType.PRIEST:
                        name = "UI_Priest_Show_01";
                        break;
                }
                // Below high quality the _Low variant is loaded, for example UI_Mage_Show_01_Low.
                if (GameCore.Config.Quality != QUALITY.HIGH)
                {
                    name += "_Low";
                }

                Single<PrefabHandler>.Instance.LoadPrefab("Prefab_Skill_Effects/UI_Effect/" + name, delegate(GameObject go)
                {
                    roleEff = go;
                    if (roleEff != null)
                    {
                        Transform f_fff_3 = roleEff.transform;
                        // Parented to the avatar with an identity local transform so the effect
                        // follows the model.
                        f_fff_3.parent = this.m_avatar_go.transform;
                        f_fff_3.localPosition = Vector3.zero;
                        f_fff_3.localScale = Vector3.one;
                        f_fff_3.localRotation = Quaternion.identity;
                        roleEff.SetActive(false);
                        roleEff.SetActive(true);
                        // Hides the effect after the length of whichever intro clip was chosen
                        // above.
                        Single<TimerMgr>.Instance.Wait("RoleEffEnd", (anim.GetClip("Login") != null ? anim.GetClip("Login") : anim.GetClip(nclass.CreateAnim)).length, delegate
                        {
                            if (roleEff != null)
                            {
                                roleEff.SetActive(false);
                            }
                        });
                    }
                });

            }
        });
    }

    /// <summary>
    /// Releases the avatar, turns gyro off and cancels intro timers whenever the page is disabled.
    /// </summary>
    public void OnDisable()
    {
        if (m_avatar_go != null)
        {
            AvatarBank.GetSingle().ReleaseGo(m_avatar_go);
        }
        MainCamera.GetSingle().gyroControl.enabled = false;
        ResetState();
    }
    /// <summary>
    /// Ignores the current career; otherwise stores it and goes through RefreshView, which reaches
    /// the parameterless SwitchCareer via Init.
    /// </summary>
    public void SwitchCareer(int career)
    {
        if (Single<SelectServerState>.Instance.curCareer == career)
        {
            return;
        }
        Single<SelectServerState>.Instance.curCareer = career;
		RefreshView();

    }

    public List<CareerNode> careers = new List<CareerNode>();

    /// <summary>
    /// Logs in with CurUID, set by SwitchCareer for an existing role or by RoleRegistered, and
    /// starts loading that user's data.
    /// </summary>
    public void OnLogin()
    {
        MainCamera.GetSingle().gyroControl.enabled = false;
        GameInfo.UID = Single<SelectServerState>.Instance.CurUID;
        Single<UserDataLoader>.Instance.Init();
        ResetState();

    }

    /// <summary>
    /// Draws random team and player name parts until the name is 1..NameLimit long and passes the
    /// keyword filter. A NameLimit above 100 is treated as a pixel width, measured from the label
    /// after the value is set; otherwise Utility.GetLength is used.
    /// </summary>
    public void OnDynamicName()
    {
        string name = string.Empty;
        int nameLength = 0;
        int maxNameLength = Single<GameInfo>.Instance.NameLimit;
        while ((nameLength < 1) || (nameLength > maxNameLength) || KeyWordFilter.Find(name))
        {
            // Random.Range with ints excludes the upper bound, so keys run from 1 to Count; a
            // dictionary of 3 entries yields 1, 2 or 3.
            int index = UnityEngine.Random.Range(1, StaticDatar.GetSingle().m_autoNameTeam_dic.Count + 1);
            int playerIndex = UnityEngine.Random.Range(1, StaticDatar.GetSingle().m_autoNamePlayer_dic.Count + 1);
            name = StaticDatar.GetSingle().m_autoNameTeam_dic.StringDic[index.ToString()] + StaticDatar.GetSingle().m_autoNamePlayer_dic.StringDic[playerIndex.ToString()];
            mNameInput.value = name;
            if (maxNameLength > 100)
            {
                nameLength = (int)mNameInput.label.printedSize.x;
            }
            else
            {
                nameLength = Utility.GetLength(name);
            }
        }
        this.mNameInput.value = name;

        // The naming event is sent at most once per page instance.
        if (!hasSendNamingEvent)
        {
            SendNamingEvent();
        }
    }
    /// <summary>
    /// Checks the create quota, then validates the name with the same NameLimit rule as
    /// OnDynamicName; a true filter result rejects the name and stops here.
    /// </summary>
    public void OnCreate()
    {
        if (!Single<SelectServerState>.Instance.CanCreateNew)
        {
            Single<UIHandler>.Instance.ShowPopView(4224);
            return;
        }

        string name = this.mNameInput.value;
        int width = (int)this.mNameInput.label.printedSize.x;
        Debug.Log("mNameInput.label.width" + width);
        if (Single<GameInfo>.Instance.NameLimit > 100)
        {
            if (Utility.FilterWithPixel(name, width, Single<GameInfo>.Instance.NameLimit, Localization.Get(4083), true))
            {
                return;
            }
        }
        else
        {
            if (Utility.Filter(name, Single<GameInfo>.Instance.NameLimit, Localization.Get(4083), true))
            {
                return;
            }
        }
        RoleRegister(this.mNameInput.value, (OccType)Single<SelectServerState>.Instance.curCareer);

        // The create event fires when the request is sent, before any reply.
        SDKManager.OnGameEvent(GameEvent.CREATE_ROLE);
    }

    /// <summary>
    /// Sends the create request with the career id as zhiye; RoleRegistered handles the reply.
    /// </summary>
    public void RoleRegister(string name, OccType occ = OccType.RUGUE)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("oid", GameInfo.OID);
        arg.AddParam("token", GameInfo.Token);
        arg.AddParam("name", name);
        arg.AddParam("zhiye", ((int)occ).ToString());

        if (Config.ModeDebug)
        {
            arg.AddParam("debug", 1);
        }

        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CREATE, arg, RoleRegistered);
    }

    /// <summary>
    /// Makes the new role current, appends it to RoleList, which must already be non-null, and
    /// starts loading user data as OnLogin does.
    /// </summary>
    public void RoleRegistered(uint id, object msg)
    {
        CreateMsg newMsg = msg as CreateMsg;
        Single<SelectServerState>.Instance.CurUID = newMsg.data._id;
        Single<SelectServerState>.Instance.RoleList.Add(newMsg.data);

        GameInfo.UID = Single<SelectServerState>.Instance.CurUID;
        Single<GameInfo>.Instance.createTime = newMsg.data.time;
        GameInfo.Name = newMsg.data.name;
        Single<UserDataLoader>.Instance.Init();

    }

    public void OnClickNameInput()
    {
        if (!hasSendNamingEvent)
        {
            SendNamingEvent();
        }
    }

    public void SendNamingEvent()
    {
        SDKManager.OnGameEvent(GameEvent.NAMING);
        hasSendNamingEvent = true;
    }
}
