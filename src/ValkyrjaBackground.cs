/*
 * Stages the 3D scene behind the valkyrja screens. A lazily loaded singleton places itself and the
 * main camera, then shows either a row of models (SetValkyrjaList) or a single model
 * (SetValkyrjaInfo). The models are borrowed from AvatarBank and released back when replaced or
 * destroyed. FirstShow plays an acquisition cutscene with the UI hidden and UseLightmap's flat
 * lighting, and CgFinished undoes those steps and refreshes ValkyrjaPage. mAvatarObjList and
 * mInfoList stay index-aligned with the PosList slots.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;


public class ValkyrjaBackground : MonoBehaviour
{
    private List<GameObject> mAvatarObjList = new List<GameObject>();

    private List<ValkyrjaItemModel> mInfoList = new List<ValkyrjaItemModel>();


    private string mModelAnimName = "Idle";

    private List<string> mTextObjetNameList = new List<string> { "text", "text (1)", "text (2)", "text (3)", "text (4)" };

    public List<GameObject> PanPlanes;
    public List<Transform> PosList;

    /// <summary>
    /// 九界封印单个浏览小模型
    /// </summary>
    public GameObject AimPlane;
    public Transform AimPos;
    public GameObject AimAvatarObj;

    public Transform Offset;
    public Transform AimTrans;

	public GameObject LightEffect;

	public List<GameObject> EffectList = new List<GameObject>();

    public GameObject SceneObjet;
    public UseLightmap LightmapSwitch;

    private static ValkyrjaBackground mInstance = null;

    /// <summary>
    /// Every access runs LoadBackground, so the first use creates the unit through UIHandler and
    /// keeps its component.
    /// </summary>
    public static ValkyrjaBackground Instance
    {
        get
        {
            LoadBackground();
            return mInstance;
        }
    }

    private static void LoadBackground()
    {
        if (mInstance == null)
        {
            mInstance = Single<UIHandler>.Instance.GetUnitInstance("ValkyrjaBackground").GetComponent<ValkyrjaBackground>();
            // The cutscene scene objects start hidden; FirstShow turns them on and CgFinished
            // turns them off.
            mInstance.SceneObjet.SetActive(false);
        }
    }

    /// <summary>
    /// Places the background at a fixed spot and moves the camera on x: height-based layouts use
    /// -31.4, single-model mode -31.1 and list mode -30.5.
    /// </summary>
    private void SetPosAndCamera(bool oneMode)
    {
        gameObject.SetActive(true);
        transform.position = new Vector3(-39.01f, 0, 0);
        transform.localRotation = Quaternion.Euler(90, 90, 0);

        if (Config.isBaseOnHeight)
        {
            MainCamera.GetSingle().transform.localPosition = new Vector3(-31.4f, 0, 0);
        }
        else if (oneMode)
        {
            MainCamera.GetSingle().transform.localPosition = new Vector3(-31.1f, 0, 0);
        }
        else
        {
            MainCamera.GetSingle().transform.localPosition = new Vector3(-30.5f, 0, 0);
        }
        MainCamera.GetSingle().transform.localRotation = Quaternion.Euler(0, -90, 0);
    }

    /// <summary>
    /// 显示九界封印列表
    /// </summary>
    /// <param name="infoList"></param>
    public void SetValkyrjaList(List<ValkyrjaItemModel> infoList)
    {
        mInfoList = infoList;
        SetPosAndCamera(false);

        Offset.localPosition = Vector3.zero;

        //一个模式下的浏览模型为空
        AimPlane.SetActive(false);
        if (AimAvatarObj != null)
        {
            AimAvatarObj.SetActive(false);
        }

        //PanPlanes的数量和PosList相匹配
        for (int i = 0; i < PanPlanes.Count; i++)
        {
            PanPlanes[i].SetActive(i < infoList.Count);
            PosList[i].gameObject.SetActive(i < infoList.Count);
        }

        // infoList must not be longer than PosList. Slots are grown with null on demand, and any
        // model already in a slot goes back to AvatarBank before the new one is placed there.
        for (int i = 0; i < infoList.Count; i++)
        {
            if (mAvatarObjList.Count <= i)
            {
                mAvatarObjList.Add(null);
            }

            if (mAvatarObjList[i] != null)
            {
                AvatarBank.GetSingle().ReleaseGo(mAvatarObjList[i]);
            }

            mAvatarObjList[i] = SetModel(infoList[i], PosList[i]);
        }
    }

    /// <summary>
    /// Looks up the rank row by ID*1000+Rank (ID 12, Rank 3 gives 12003) and then its model. A
    /// model id of 0 hides the slot and returns null. Otherwise the model is parented at pos,
    /// scaled by soulbook_offset and starts Idle from time 0; a locked entry gets speed 0 so it
    /// stays frozen, plus a gray material.
    /// </summary>
    private GameObject SetModel(ValkyrjaItemModel info, Transform pos)
    {
        JDpetRank rank = StaticDatar.G.m_petRank_dic.GetElement(info.ID * 1000 + info.Rank);
        JDmodel jm = StaticDatar.G.m_model_dic.GetElement(rank.model);

        pos.gameObject.SetActive(jm.id > 0);
        if (jm.id == 0)
        {
            return null;
        }

        GameObject obj = AvatarBank.GetSingle().GetMonsetrModel(rank.model, "Sprite", false, false);
        obj.transform.parent = pos;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one * jm.soulbook_offset;

        bool isLock = info.IsLocked;

        Animation anim = obj.GetComponent<Animation>();
        anim.enabled = true;
        anim.Play(mModelAnimName);
        anim[mModelAnimName].time = 0;
        anim[mModelAnimName].speed = isLock ? 0 : 1;

        if (info.IsLocked)
        {
            AvatarUnit unit = obj.GetComponent<AvatarUnit>();
            unit.ChangeMat("GrayMat", "_MainTex");
        }

        return obj;
    }


    /// <summary>
    /// Single-model view: hides all list slots, moves Offset to AimTrans and builds a fresh item
    /// model from the player's own data.
    /// </summary>
    public void SetValkyrjaInfo(JDpetRank info)
    {
        SetPosAndCamera(true);

        Offset.localPosition = AimTrans.localPosition;

        AimPlane.SetActive(true);
        if (AimAvatarObj != null)
        {
            AimAvatarObj.SetActive(true);
        }

        for (int i = 0; i < PanPlanes.Count; i++)
        {
            PanPlanes[i].SetActive(false);
            PosList[i].gameObject.SetActive(false);
        }


        // Reverses SetModel's key, so rank id 12003 becomes base id 12.
        int id = Mathf.FloorToInt(info.id / 1000f);
        ValkyrjaItemModel mod = new ValkyrjaItemModel();
        var jdpetBase = StaticDatar.G.m_petBase_dic.GetElement(id);
        mod.ID = id;
        mod.IsLineup = ValkyrjaHelper.ValkyrjaLineup(id);
        mod.IsLocked = !ValkyrjaHelper.CheckUnlockCond(id);
        mod.Level = ValkyrjaHelper.ValkyrjaLevel(id);
        mod.Name = jdpetBase.name;
        mod.Rank = ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, id);
        mod.Title = jdpetBase.title;
        mod.LockCondHint = ValkyrjaHelper.ValkyrjaLockCondMsg(id);
		
        // The previous single model is returned to AvatarBank before a new one takes its place.
        if (AimAvatarObj != null)
        {
            AvatarBank.GetSingle().ReleaseGo(AimAvatarObj);
        }
        AimAvatarObj = SetModel(mod, AimPos);
    }

	/// <summary>
	/// Turning the effect off and then on again reruns its activation on every call, even when it
	/// was already active.
	/// </summary>
	public void ValkyrjaLight(){
        LightEffect.SetActive(false);
        LightEffect.SetActive(true);
	}

    public void ValkyrjaLight(int index)
    {
        EffectList[index].SetActive(false);
        EffectList[index].SetActive(true);
    }

    /// <summary>
    /// Does nothing when index is past the current list. It marks the stored item unlocked, which
    /// is the same object the caller passed to SetValkyrjaList, and rebuilds that slot's model so
    /// it animates without the gray material.
    /// </summary>
    public void UnlockValkyrjaModel(int index)
    {
        if (mInfoList.Count > index)
        {
            if (mAvatarObjList.Count <= index)
            {
                mAvatarObjList.Add(null);
            }

            if (mAvatarObjList[index] != null)
            {
                AvatarBank.GetSingle().ReleaseGo(mAvatarObjList[index]);
            }

            mInfoList[index].IsLocked = false;
            mAvatarObjList[index] = SetModel(mInfoList[index], PosList[index]);
        }
    }

    /// <summary>
    /// Returns every list model and the single model to AvatarBank; the single model is skipped
    /// when AvatarBank is gone.
    /// </summary>
    public void ReleaseValkyrjas()
    {
        for (int i = 0; i < mAvatarObjList.Count; i++)
        {
            if (mAvatarObjList[i] != null)
            {
                AvatarBank.GetSingle().ReleaseGo(mAvatarObjList[i]);
            }
        }


        if (AimAvatarObj != null && AvatarBank.GetSingle() != null)
        {
            AvatarBank.GetSingle().ReleaseGo(AimAvatarObj);
        }
    }

    /// <summary>
    /// Unknown ids return at once. If the cutscene unit or its CgRoot is missing, CgFinished runs
    /// straight away so the screen returns to normal. Otherwise the acquisition text is written,
    /// the cutscene is attached under this object, the city, list view, page UI and top bar are
    /// hidden, lighting goes flat, and CgFinished is given to Begin.
    /// </summary>
    public void FirstShow(int valkyrjaId)
    {
        if (!StaticDatar.G.m_petBase_dic.ContainsKey(valkyrjaId))
        {
            return;
        }
        string cgFile = StaticDatar.G.m_petBase_dic[valkyrjaId].ani;

        GameObject obj = Single<GameCore.UIHandler>.Instance.GetUnitInstance(cgFile ?? string.Empty);
        if (obj == null)
        {
            CgFinished();
            return;
        }
        CgRoot cg = obj.GetComponent<CgRoot>();

        if (cg == null)
        {
            CgFinished();
            return;
        }

        SetValkyrjaGetMsg(cg.gameObject, valkyrjaId);

        cg.transform.parent = transform;
        cg.transform.localPosition = Vector3.zero;
        cg.transform.localRotation = Quaternion.Euler(-90, 0, 0);

        World.GetSingle().SetMainCity(false);
        SceneObjet.SetActive(true);
        Offset.gameObject.SetActive(false);
        GameObject page = Single<GameCore.UIHandler>.Instance.GetPage("ValkyrjaPage");
        ValkyrjaPage valkePage = page.GetComponent<ValkyrjaPage>();
        valkePage.All.SetActive(false);
        valkePage.Menu.gameObject.SetActive(false);

        Single<UIHandler>.Instance.HideControl("TopBar");

        LightmapSwitch.Change(0);

        cg.Begin(CgFinished);
    }

    /// <summary>
    /// Undoes FirstShow's changes, picks background music by local hour (hour 13 plays Day2, while
    /// hours 19 and 3 play Night), refreshes ValkyrjaPage and then raises the guide checkpoint.
    /// </summary>
    private void CgFinished()
    {
        LightmapSwitch.Change(1);
        SceneObjet.SetActive(false);
        Offset.gameObject.SetActive(true);

		MainCamera.GetSingle().SwitchRender(true);

		if((System.DateTime.Now.Hour>=5) &&(System.DateTime.Now.Hour<=12))		//5点至12点为白天
		{
			SoundMgr.GetSingle().play_bgm("Day1");
		}
		else if((System.DateTime.Now.Hour>12) &&(System.DateTime.Now.Hour<=18))		//12点至18点为白天
		{
			SoundMgr.GetSingle().play_bgm("Day2");
		}
		else
		{
			SoundMgr.GetSingle().play_bgm("Night");
		}

        World.GetSingle().SetMainCity(true);

		GameObject page = Single<UIHandler>.Instance.GetPage("ValkyrjaPage");
		ValkyrjaPage valkePage = page.GetComponent<ValkyrjaPage>();
		valkePage.RefreshView();
		valkePage.All.SetActive(true);
		valkePage.Menu.gameObject.SetActive(true);
		Single<GameCore.UIHandler>.Instance.ShowControl("TopBar");

		FightValueChangeControl.ShowFightValueChange();

        Single<GuideCenter>.Instance.CheckPoint("ValkyrjaCgEnd");
    }

    /// <summary>
    /// Writes the localized heading and the valkyrja name, on two lines, into every TextMesh found
    /// under the five named children; names that are absent or have no TextMesh are skipped.
    /// </summary>
    private void SetValkyrjaGetMsg(GameObject cgObjet, int valkyrjaId)
    {
        JDpetBase info = null;

        if (StaticDatar.G.m_petBase_dic.ContainsKey(valkyrjaId))
        {
            info = StaticDatar.G.m_petBase_dic[valkyrjaId];
        }

        if (info == null)
        {
            return;
        }

        string str = Localization.Get("GetValkyrja") + "\n";
        str += info.name;

        for (int i = 0; i < mTextObjetNameList.Count; i++)
        {
            Transform temp = MonoUtil.FindRecursively(cgObjet.transform, mTextObjetNameList[i]);
            if (temp != null)
            {
                TextMesh text = temp.GetComponent<TextMesh>();
                if (text == null)
                {
                    continue;
                }
                text.text = str;
            }
        }
    }


    /// <summary>
    /// Returns all borrowed models to AvatarBank when the background is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        ReleaseValkyrjas();
    }
}
