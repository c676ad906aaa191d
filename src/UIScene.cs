/*
 * Builds and keeps the lobby's character models and NPCs, and moves the scene camera between
 * preset poses. Awake stores the spawn pose in cachePos and cacheRotation. ResetSelfAavatar later
 * falls back to that pose, or keeps the pose of the model it replaces. The scene model
 * (selfAvatar, "Player") and the UI model (uiAvatar, "Sprite", UI layer) are created lazily by
 * their properties. Release hands both back to AvatarBank. NPC instances are loaded
 * asynchronously, kept in npcDic by id, and reactivated rather than reloaded on later shows. The
 * blacksmith methods play named child animations on the NPC that GetSmith returns.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using ResourceLoad;

public class UIScene : MonoSingle<UIScene>
{
    /// <summary>
    /// Spawn anchor for every model built here; Awake reads it, so it must be assigned in the
    /// scene.
    /// </summary>
    public Transform CreateCharacterPos;
    /// <summary>
    /// Indexed by casting SceneCameraPosType to int, so the list order must match the enum values.
    /// </summary>
    public List<Transform> CameraPositions = new List<Transform>();
    public List<LightmapData> mapdataList = new List<LightmapData>();
    public AvatarUnit selfAvatar;
    public AvatarUnit uiAvatar;
    public Texture2D map;

    /// <summary>
    /// Fallback pose for ResetSelfAavatar when no avatar exists; set in Awake and by
    /// CacheCurrentPosition.
    /// </summary>
    private Vector3 cachePos = Vector3.zero;
    private Quaternion cacheRotation = Quaternion.identity;

    /// <summary>
    /// Loaded NPC instances by id; an entry appears only after the asynchronous load has finished
    /// and a placement was found.
    /// </summary>
    private Dictionary<int, GameObject> npcDic = new Dictionary<int, GameObject>();
    private List<int> npcList = new List<int>()
    {
        10002,
        10014,
        10015,
        10025,
        10017,
        10012,
        10013,
        10018,
        10019,
        10001,
        10003,
        10011
    };

    /// <summary>
    /// Null when no MainCamera singleton exists, so SetCameraPos needs one in the scene.
    /// </summary>
    public GameObject SceneCameraObj
    {
        get
        {
            MainCamera mainCam = MainCamera.GetSingle();

            if (mainCam != null)
            {
                return mainCam.gameObject;
            }
			return null;
        }
    }

    /// <summary>
    /// A positive time tweens position and rotation together over that many seconds; zero or a
    /// negative value snaps both in the same frame.
    /// </summary>
    public void SetCameraPos(SceneCameraPosType posType, float time = 1.0f)
    {
		if (time > 0)
        {
			iTween.MoveTo(SceneCameraObj, CameraPositions[(int)posType].position, time);
			iTween.RotateTo(SceneCameraObj, CameraPositions[(int)posType].rotation.eulerAngles, time);
        }
        else
        {
			SceneCameraObj.transform.position = CameraPositions[(int)posType].position;
			SceneCameraObj.transform.rotation = CameraPositions[(int)posType].rotation;
        }
    }

	/// <summary>
	/// Caches the spawn pose before any avatar exists, so the first ResetSelfAavatar has a pose to
	/// use.
	/// </summary>
	void Awake()
    {
        cachePos = CreateCharacterPos.position;
        cacheRotation = CreateCharacterPos.rotation;

        BGSetting.Instance.HideBG();
    }

    /// <summary>
    /// Places the model at the spawn point plus the offset, with unit scale and the idle clip; an
    /// offset of (1,0,0) puts it one world unit along x from CreateCharacterPos.
    /// </summary>
    public GameObject GetAvatar(int career, List<int> _elist, int _jx, Vector3 positionOffset, WingInfo wing)
    {
        GameObject obj = AvatarBank.GetSingle().GetAvatarModelByEquip(career, _elist, _jx, true, wing, "Sprite");
        obj.transform.position = CreateCharacterPos.position + positionOffset;
        obj.transform.localScale = Vector3.one;
        obj.transform.rotation = CreateCharacterPos.rotation;
        obj.GetComponent<Animation>().Play("Safe_Idle");
        return obj;
    }

    /// <summary>
    /// Same placement as GetAvatar, but passes the id list straight to GetAvatarModelDirect and 0
    /// where GetAvatar passes _jx.
    /// </summary>
    public GameObject GetAvatarDirect(int career, List<int> _alist, Vector3 positionOffset, WingInfo wing)
    {
        GameObject obj = AvatarBank.GetSingle().GetAvatarModelDirect(career, _alist, 0, true, wing, "Sprite");
        obj.transform.position = CreateCharacterPos.position + positionOffset;
        obj.transform.localScale = Vector3.one;
        obj.transform.rotation = CreateCharacterPos.rotation;
        obj.GetComponent<Animation>().Play("Safe_Idle");
        return obj;
    }

    /// <summary>
    /// Goes through the SelfAavatar property, so a missing avatar is built and a hidden one is
    /// reactivated before it is moved.
    /// </summary>
    public void ResetSelfAavatarPos()
    {
        SelfAavatar.transform.position = CreateCharacterPos.position;
        SelfAavatar.transform.rotation = CreateCharacterPos.rotation;
        SelfAavatar.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Rebuilds the player model from the current equipment. It keeps the old model's pose so the
    /// replacement stands in the same place. The old model goes back to AvatarBank before the new
    /// one is requested.
    /// </summary>
    public void ResetSelfAavatar()
    {
        Vector3 curPos = cachePos;
        Quaternion curRotation = cacheRotation;

        if (selfAvatar != null)
        {
            curPos = selfAvatar.transform.position;
            curRotation = selfAvatar.transform.rotation;

			AvatarBank.GetSingle().ReleaseGo(selfAvatar.gameObject);
        }

        Vector3 selfScale = Vector3.one;

        int modelId = StaticDatar.G.m_NClass_dic[(int)GameInfo.UserInfo.Occupation].model;
        JDmodel model = StaticDatar.G.m_model_dic[modelId];
        List<int> elist = new List<int>();
        // Collects only filled slots; a null EquipData or null Data is skipped, so elist can be
        // shorter than EPos.
        for (int j = 0; j < GameInfo.UserInfo.EPos.Count; j++)
        {
            EquipData data = GameInfo.UserInfo.EPos[j];
            if (data != null && data.Data != null)
            {
                elist.Add(data.Data.id);
            }
        }
        GameObject newGo = AvatarBank.GetSingle().GetAvatarModelByEquip((int)GameInfo.UserInfo.Occupation,
                                                                        elist,
                                                                        EquipHelper.EquipBuffLevel(GameInfo.UserInfo),
                                                                        Config.ShowHat, 
                                                                        GameInfo.UserInfo.wing,
                                                                        "Player");
        selfAvatar = newGo.GetComponent<AvatarUnit>();
        selfAvatar.transform.position = curPos;
        selfAvatar.transform.rotation = curRotation;
        selfAvatar.transform.localScale = selfScale;
        selfAvatar.GetComponent<Animation>().Play("Safe_Idle");
    }

    /// <summary>
    /// Reading this has side effects: it creates a missing avatar, reactivates a hidden one and
    /// restarts the idle clip on every read.
    /// </summary>
    public AvatarUnit SelfAavatar
    {
        get 
        {
            if (selfAvatar == null)
            {
                ResetSelfAavatar();
            }
            else
            {
                if (!selfAvatar.Go.activeSelf)
                {
                    selfAvatar.Go.SetActive(true);
                }

                selfAvatar.GetComponent<Animation>().Play("Safe_Idle");
            }

            return selfAvatar;
        }
        set {selfAvatar = value;}
    }

    /// <summary>
    /// Stores the avatar's pose so a rebuild after Release starts there; does nothing when no
    /// avatar exists.
    /// </summary>
    public void CacheCurrentPosition()
    {
        if (selfAvatar == null)
        {
            return;
        }

        cachePos = selfAvatar.transform.position;
        cacheRotation = selfAvatar.transform.rotation;
    }

    /// <summary>
    /// Only deactivates the model, which stays referenced, so SelfAavatar can reactivate it later.
    /// </summary>
    public void HideSelfAvatar()
    {
        if (selfAvatar != null && selfAvatar.Go != null)
        {
            selfAvatar.Go.SetActive(false);
        }
    }

    /// <summary>
    /// Nulls both fields after releasing them, so the next property read builds fresh models.
    /// </summary>
    public void Release()
    {
        if (selfAvatar != null)
        {
            AvatarBank.GetSingle().ReleaseGo(selfAvatar.gameObject);
            selfAvatar = null;
        }

        if (uiAvatar != null)
        {
            AvatarBank.GetSingle().ReleaseGo(uiAvatar.gameObject);
            uiAvatar = null;
        }

        HideAllNPC();
    }

    /// <summary>
    /// Built once, with its NavMeshAgent disabled and moved to the UI layer; unlike SelfAavatar,
    /// later reads neither reactivate it nor restart its animation.
    /// </summary>
    public AvatarUnit UIAavatar
    {
        get 
        {
            if (uiAvatar == null)
            {
                int modelId = StaticDatar.G.m_NClass_dic[(int)GameInfo.UserInfo.Occupation].model;
                List<int> elist = new List<int>();
                Debug.Log(GameInfo.UserInfo.EPos.Count);
                for (int j = 0; j < GameInfo.UserInfo.EPos.Count; j++)
                {
                    EquipData data = GameInfo.UserInfo.EPos[j];
                    if (data != null && data.Data != null)
                    {
                        elist.Add(data.Data.id);
                    }
                }
                GameObject newGo = AvatarBank.GetSingle().GetAvatarModelByEquip((int)GameInfo.UserInfo.Occupation, 
                                                                                elist, 
                                                                                EquipHelper.EquipBuffLevel(GameInfo.UserInfo), 
                                                                                Config.ShowHat, 
                                                                                GameInfo.UserInfo.wing,
                                                                                "Sprite");
                uiAvatar = newGo.GetComponent<AvatarUnit>();
                uiAvatar.GetComponent<NavMeshAgent>().enabled = false;

                uiAvatar.transform.SetLayer("UI");
            }
			
            return uiAvatar;
        }
        set { uiAvatar = value; }
    }

    /// <summary>
    /// On LOW quality four ids are hidden and the rest shown; on other settings every id in npcList
    /// is shown.
    /// </summary>
    public void ShowAllNpc()
    {
        if (Config.Quality == QUALITY.LOW)
        {
            int index = 0;
            foreach (var id in npcList)
            {
                if (id == 10012 || id == 10013 || id == 10025 || id == 10017)
                {
                    HideNPC(id);
                }
                else
                {
                    ShowNpc(id);
                }

                index ++;
            }
        }
        else
        {
            foreach (var id in npcList)
            {
                ShowNpc(id);
            }
        }
    }

    /// <summary>
    /// Reuses a live cached instance by reactivating it and stopping its effects. Otherwise it
    /// loads the NPC's path, parents it under LobbyConfig, adds NPCInfo to the collider object if
    /// it is missing, and copies the placement keyed by npc.pos.
    /// </summary>
    public void ShowNpc(int id, bool showName = true)
    {
        var npc = StaticDatar.GetSingle().m_NPCList_dic.GetElement(id);
        if (npcDic.ContainsKey(id) && npcDic[id] != null)
        {
            var obj = npcDic[id];
            obj.SetActive(true);

            var model = obj.GetComponent<UIModel>();
            model.StopEff();
        }
        else
        {
            Single<ResourceHandler>.Instance.LoadRes(npc.path, delegate(Object res) 
            { 
                if (npcDic.ContainsKey(id) && npcDic[id] != null)
                {
                    return;
                }

                var obj = Single<UIHandler>.Instance.Instantiate(res, LobbyConfig.GetSingle().transform);
                var model = obj.GetComponent<UIModel>();
                model.ID = id;
                model.StopEff();

                if (model.npc == null)
                {
                    model.npc = model.boxCollider.gameObject.AddComponent<NPCInfo>();
                    model.npc.SetInfo(model, false);
                }
                
                Transform t = obj.transform;
                if (LobbyConfig.GetSingle().NpcDic.ContainsKey(npc.pos))
                {
                    Transform npcT = LobbyConfig.GetSingle().NpcDic[npc.pos];	
                    t.localPosition = npcT.localPosition;
                    t.localRotation = npcT.localRotation;
                    t.localScale = npcT.localScale;

                    // Registered only when a placement exists, so HideNPC and GetNPC see only
                    // placed instances.
                    npcDic[id] = obj;
                }
                else
                {
                    Debug.Log("not find npc_name:" + npc.pos);
                    Object.Destroy(obj);
                }
            }, true);
        }
    }

    public void HideAllNPC()
    {
        foreach (var id in npcList)
        {
            HideNPC(id);
        }
    }

    /// <summary>
    /// Drops entries whose object is null, such as a destroyed Unity object, so the next ShowNpc
    /// loads a fresh instance.
    /// </summary>
    public void HideNPC(int id)
    {
        if (!npcDic.ContainsKey(id) || npcDic[id] == null)
        {
            npcDic.Remove(id);
            return;
        }

        var obj = npcDic.GetElement(id);
        if (obj == null)
        {
            return;
        }

        obj.SetActive(false);
    }

    /// <summary>
    /// Null for ids that were never loaded.
    /// </summary>
    public GameObject GetNPC(int id)
    {
        if (npcDic.ContainsKey(id))
        {
            return npcDic[id];
        }

        return null;
    }

    /// <summary>
    /// Each blacksmith animation is a child of the smith named after the state ("Success",
    /// "Failure", "Normal"), found at any depth.
    /// </summary>
    public void PlayBlacksmithSuccessAnim()
    {
    	GameObject s = GetSmith();
        if (s != null)
        {
            UIAnimController anim = s.transform.FindRecursively("Success").GetComponent<UIAnimController>();
            if (anim != null)
            {
                anim.Play(null);
            }
        }
    }

    public void PlayBlacksmithFailureAnim()
    {
    	GameObject s = GetSmith();
        if (s != null)
        {
            UIAnimController anim = s.transform.FindRecursively("Failure").GetComponent<UIAnimController>();
            if (anim != null)
            {
                anim.Play(null);
            }
        }
    }

    /// <summary>
    /// Stops the full animation before playing its skip variant, so the two never run together.
    /// </summary>
    public void PlayBlacksmithSkipSuccessAnim()
    {
    	GameObject s = GetSmith();
        if (s != null)
        {
            UIAnimController anim1 = s.transform.FindRecursively("Success").GetComponent<UIAnimController>();
            if (anim1 != null)
            {
                anim1.Stop();
            }

            UIAnimController anim2 = s.transform.FindRecursively("SuccessSkip").GetComponent<UIAnimController>();
            if (anim2 != null)
            {
                anim2.Play(null);
            }
        }
    }

    public void PlayBlacksmithSkipFailureAnim()
    {
    	GameObject s = GetSmith();
        if (s != null)
        {
            UIAnimController anim1 = s.transform.FindRecursively("Failure").GetComponent<UIAnimController>();
            if (anim1 != null)
            {
                anim1.Stop();
            }

            UIAnimController anim2 = s.transform.FindRecursively("FailureSkip").GetComponent<UIAnimController>();
            if (anim2 != null)
            {
                anim2.Play(null);
            }
        }
    }

    public void PlayBlacksmithNormalAnim()
    {
    	GameObject s = GetSmith();
        if (s != null)
        {
            UIAnimController anim = s.transform.FindRecursively("Normal").GetComponent<UIAnimController>();
            if (anim != null)
            {
                anim.Play(null);
            }
        }
    }

    /// <summary>
    /// All blacksmith methods act on the instance loaded under id 10002; they do nothing until
    /// ShowNpc has loaded it.
    /// </summary>
    public GameObject GetSmith()
    {
    	return GetNPC(10002);
    }


    /// <summary>
    /// A null or empty path is ignored.
    /// </summary>
    public static void HideUIModel(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        Single<PrefabHandler>.Instance.GetPrefab(path).SetActive(false);
    }

    /// <summary>
    /// Parents the loaded prefab with an identity local transform. When topicOpen is set, it adds
    /// NPCInfo to model.mode if absent and passes true, where ShowNpc passes false.
    /// </summary>
    public static void LoadUIModel(string path, Transform parent, bool topicOpen = true)
    {
        Single<PrefabHandler>.Instance.LoadPrefab(path, delegate(GameObject instance)
        {
            instance.SetActive(true);
            instance.transform.parent = parent;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;

            if (topicOpen)
            {
                var model = instance.GetComponent<UIModel>();
                if (model.npc == null)
                {
                    model.npc = model.mode.AddComponent<NPCInfo>();
                    model.npc.SetInfo(model, true);
                }
            }
        });
    }
}
