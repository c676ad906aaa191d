/*
 * Drives the talent map screen for the current user's occupation. Awake binds child components,
 * builds the occupation-to-object maps and wires buttons and events. RefreshView then redraws from
 * GameInfo.UserInfo when "TalentUpdate" fires or the selection changes. Selecting a node through
 * the "TalentDetails" event stores its ID in mSelectedPos and opens the details panel; clicking
 * the panel's mask clears it. When ActiveTalentPos reports a position, the active button requests
 * a challenge, and FightResponse configures FightState and starts a talent fight.
 */
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;

public class TalentPage : View {

    [UIComponent("IntoStar", UIComponentAttribute.E_KeyType.Name, true)] 
    public UIAnimController IntoStarAnim;
    [UIComponent("OccIconSprite", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mOccIconSprite;
    [UIComponent("Occupation01", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupation01;
    [UIComponent("Occupation02", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupation02;
    [UIComponent("Occupation03", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupation03;
    [UIComponent("Occupation04", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupation04;
    [UIComponent("Occupation05", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupation05;
    [UIComponent("Occupation06", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupation06;
    [UIComponent("OccSprite", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mOccSprite;
    [UIComponent("OccupationsEffect", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mOccupationsObj;
    [UIComponent("UI_TalentPage_ZS", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject UI_TalentPage_ZS;
    [UIComponent("UI_TalentPage_QS", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject UI_TalentPage_QS;
    [UIComponent("UI_TalentPage_CK", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject UI_TalentPage_CK;
    [UIComponent("UI_TalentPage_LR", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject UI_TalentPage_LR;
    [UIComponent("UI_TalentPage_FS", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject UI_TalentPage_FS;
    [UIComponent("UI_TalentPage_JS", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject UI_TalentPage_JS;
    [UIComponent("ActiveBtn", UIComponentAttribute.E_KeyType.Name, true)]
    UIButton mActiveBtn;
    [UIComponent("AvtiveHintLabel", UIComponentAttribute.E_KeyType.Name, true)]
    UILabel mActiveHintLabel;
    [UIComponent("Details", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mDetailsObject;
    TalentDetails mTalentDetails;
    [UIComponent("TalentList", UIComponentAttribute.E_KeyType.Name, true)] 
    UIPoolList mTalentColPoolList;
    [UIComponent("TalentColNode", UIComponentAttribute.E_KeyType.Name, true)] 
    GameObject mTalentColNodeObject;
    [UIComponent("UnlockBgSprite", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mUnlockBgSprite;
    [UIComponent("RepeatBg", UIComponentAttribute.E_KeyType.Name, true)]
    RepeatBackground mRepeatBg;
    [UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mGuideBtnObj;

    Menubar menuBar;
    /// <summary>
    /// Both maps are keyed by occupation and filled once in Awake. RefreshView activates only the
    /// entry that matches the user's occupation.
    /// </summary>
    Dictionary<OccType, GameObject> mOccupations = new Dictionary<OccType, GameObject>();
    Dictionary<OccType, GameObject> mOccupationEffectObjMap = new Dictionary<OccType, GameObject>();
    int mStartPos = 0;
    int mEndPos = 0;
    /// <summary>
    /// ID of the node whose details are shown. 0 means none, which hides the details panel.
    /// </summary>
    int mSelectedPos = 0;

    TabMenu trainMenu;

    /// <summary>
    /// Column keys fed to the pool list. RefreshView keeps them equal to 1..talentCount so existing
    /// entries are reused.
    /// </summary>
    List<int> mTalentColModelList = new List<int>();
 	
    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        menuBar = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components).GetComponent<Menubar>();
        mTalentColNodeObject.AddComponent<TalentColNode>();
        mTalentColNodeObject.SetActive(false);
        mTalentDetails = mDetailsObject.AddComponent<TalentDetails>();
        // Clicking the details mask closes the panel through ReturnToMap.
        UIEventListener.Get(mTalentDetails.MaskObj).onClick = this.ReturnToMap;
        mOccupations.Add(OccType.WARRIOR, mOccupation01);
        mOccupations.Add(OccType.PALADIN, mOccupation02);
        mOccupations.Add(OccType.RUGUE, mOccupation03);
        mOccupations.Add(OccType.HUNTER, mOccupation04);
        mOccupations.Add(OccType.MAGE, mOccupation05);
        mOccupations.Add(OccType.PRIEST, mOccupation06);
        mOccupationEffectObjMap.Add(OccType.WARRIOR, UI_TalentPage_ZS);
        mOccupationEffectObjMap.Add(OccType.PALADIN, UI_TalentPage_QS);
        mOccupationEffectObjMap.Add(OccType.RUGUE, UI_TalentPage_CK);
        mOccupationEffectObjMap.Add(OccType.HUNTER, UI_TalentPage_LR);
        mOccupationEffectObjMap.Add(OccType.MAGE, UI_TalentPage_FS);
        mOccupationEffectObjMap.Add(OccType.PRIEST, UI_TalentPage_JS);
        // Registers the shared top bar and tab menu with this page. Once the tab menu object is
        // available, the callback initialises it and selects tab 4.
        Single<UIHandler>.Instance.AddControl("TalentPage", "TopBar", UIHandler.E_DestroyOption.DestroyOther, null);
        Single<UIHandler>.Instance.AddControl("TalentPage", "TabMenu", UIHandler.E_DestroyOption.None, delegate(GameObject go)
        {
            trainMenu = go.GetComponent<TabMenu>();
            trainMenu.Initalize(TrainMenuHelper.TabModelList);
            trainMenu.Selector.Select(4);
        });       
        // EventDelegate.Set replaces any existing click handlers, so RequestFight is the button's
        // only onClick action.
        EventDelegate.Set(mActiveBtn.onClick, RequestFight);
        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;
        Single<EventManager>.Instance.AddListener("TalentUpdate", RefreshView);
        Single<EventManager>.Instance.AddListener<TalentNodeModel>("TalentDetails", this.OnTalentSelect);
    }

    public override void RefreshView()
    {
        base.RefreshView();
        // A selection survives a refresh only while the details panel is showing; otherwise it
        // resets to none.
        if (!mTalentDetails.gameObject.activeInHierarchy)
        {
            mSelectedPos = 0;
        }
        mRepeatBg.DoReposition();
        foreach (var pair in mOccupations)
        {
            pair.Value.SetActive(pair.Key == GameInfo.UserInfo.Occupation);
            if (mOccupationEffectObjMap.ContainsKey(pair.Key))
            {
                mOccupationEffectObjMap[pair.Key].SetActive(pair.Key == GameInfo.UserInfo.Occupation);
            }
        }
        mOccSprite.spriteName = BasicHelper.OccupationIconMap[GameInfo.UserInfo.Occupation];
        mOccIconSprite.spriteName = BasicHelper.OccupationDetailIconMap[GameInfo.UserInfo.Occupation];
        JsonDic<JDNTalent> dict = TalentHelper.Table;
        int talentCount = TalentHelper.TalentCount(GameInfo.UserInfo.Occupation);
        // Grows the key list to talentCount by appending i+1 at each new index. With 3 keys and
        // talentCount 5, the list becomes 1,2,3,4,5.
        for (int i = 0; i < talentCount; i++)
        {
            if (i >= mTalentColModelList.Count)
            {
                mTalentColModelList.Add(i+1);
            }
        }
        // Trims from the end. With 5 keys and talentCount 2, indexes 4, 3 and 2 are removed,
        // leaving 1,2.
        for (int i = mTalentColModelList.Count - 1; i >= 0; i--)
        {
            if (i >= talentCount)
            {
                mTalentColModelList.RemoveAt(i);
            }
        }
        mTalentColPoolList.Initialize(mTalentColModelList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        // The background stretches 126 units per column plus 105, so five talents give 735.
        mUnlockBgSprite.width = 126 * talentCount + 105;
        mTalentColPoolList.AimItem(0);
        // The details panel stays visible only while a node is selected.
        mDetailsObject.SetActive(mSelectedPos > 0);
        int activePos = TalentHelper.ActiveTalentPos(GameInfo.UserInfo);
        // A positive ActiveTalentPos shows the hint, formatted with that position, and the active
        // button, and raises the occupation effect to y 37. Zero or less hides both and places the
        // effect at y -24.
        if (activePos > 0)
        {
            mOccupationsObj.transform.localPosition = new Vector3(-325, 37, 0);
            mActiveHintLabel.gameObject.SetActive(true);
            mActiveBtn.gameObject.SetActive(true);
            mActiveHintLabel.text =  Localization.Format("TalentActiveHint", activePos.ToString());
        }
        else
        {
            mOccupationsObj.transform.localPosition = new Vector3(-325, -24, 0);
            mActiveHintLabel.gameObject.SetActive(false);
            mActiveBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// UnlockInput and LockInput broadcast INPUT_BLOCK: false lifts the block and true sets it.
    /// </summary>
    void UnlockInput()
    {
        Single<EventManager>.Instance.SendEvent<bool>(EVENTTYPE.INPUT_BLOCK.ToString(), false);
    }

    void LockInput()
    {
        Single<EventManager>.Instance.SendEvent<bool>(EVENTTYPE.INPUT_BLOCK.ToString(), true);
    }

    void ReturnToMap(GameObject go)
    {
        // Clearing the selection before RefreshView makes it hide the details panel.
        mSelectedPos = 0;
        RefreshView();
        UnlockInput();
    }

    void OnTalentSelect(TalentNodeModel talentModel)
    {
        // Re-selecting the node already shown does nothing, so its details are not rebuilt.
        if (mSelectedPos != talentModel.ID)
        {
            mSelectedPos = talentModel.ID;
            // Details are set before RefreshView, which shows the panel because mSelectedPos is
            // now positive.
            mTalentDetails.SetInfo(talentModel.TalentId, mSelectedPos);
            RefreshView();
        }
    }


    /// <summary>
    /// Each local talent slot is passed to ApplyTalent with false and then zeroed. After that, the
    /// message cache is synced into the user data, listeners are told to refresh, and attributes
    /// and fight value are recomputed.
    /// </summary>
    void OnSyncTalent(uint id, object msg)
    {
        NetMsg talent = msg as NetMsg;
        for (int i = 0; i < GameInfo.UserInfo.talent.Count; i++)
        {
            TalentHelper.ApplyTalent(GameInfo.UserInfo, GameInfo.UserInfo.talent[i], i, false);
            GameInfo.UserInfo.talent[i] = 0;
        }        
        GameInfo.SyncUserDataAndGetResult(talent.cache, false, false, true);
        Single<EventManager>.Instance.SendEvent("TalentUpdate");
        Single<EventManager>.Instance.SendEvent("TabMenuRefresh");
        // Attributes are recalculated after the sync, so the fight value change shown next is
        // based on the updated user data.
        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);
        FightValueChangeControl.ShowFightValueChange();
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("TalentUpdate", RefreshView);
        Single<EventManager>.Instance.RemoveListener<TalentNodeModel>("TalentDetails", this.OnTalentSelect);
    }

    public override void CloseView()
    {
        base.CloseView();
        CharacterPage.BackFromSky = true;
    }

    /// <summary>
    /// Returns true as soon as a slot from index 1 upward is not level-locked and holds an ID
    /// absent from the talent table. Slot 0 is never checked.
    /// </summary>
    public static bool ShowNotification()
    {
        bool talent = false;
        for (int i = 1; i < GameInfo.UserInfo.talent.Count; i++)
        {
            bool isLock = TalentHelper.IsTalentLevelLocked(GameInfo.UserInfo, i);
            if (!isLock && !TalentHelper.Table.ContainsKey(GameInfo.UserInfo.talent[i]))
            {
                talent = true;
                break;
            }
        }
        return talent;
    }
    void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(2);
    }

    /// <summary>
    /// Stage chosen by RequestFight and read later by FightResponse, so it is set before the
    /// request is sent.
    /// </summary>
    int StageId;

    void RequestFight()
    {
        int activePos = TalentHelper.ActiveTalentPos(GameInfo.UserInfo);
        // A position missing from the occupation's map gives stage 0, and then no request is sent.
        StageId = TalentHelper.TalentPosMap[GameInfo.UserInfo.Occupation].ContainsKey(activePos) ? TalentHelper.TalentPosMap[GameInfo.UserInfo.Occupation][activePos].battle : 0;
        if (StageId > 0)
        {
            // Attribute info is synced first. The challenge request, carrying the session cookie
            // and the position, goes out only from its callback.
            Single<GameInfo>.Instance.SyncAttInfo(delegate()
            {
                NetworkArgument arg = new NetworkArgument();
                arg.AddParam("$id", (string)GameInfo.Cookie);
                arg.AddParam("pos", activePos.ToString());
                NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_TALENT_CHALLENGE, arg, this.FightResponse);
            });
        }
    }

    void FightResponse(uint id, object msg)
    {
        NetMsg fight = msg as NetMsg;
        JDstage stageInfo = StaticDatar.G.m_stage_dic.ContainsKey(StageId) ? StaticDatar.G.m_stage_dic[StageId] : null;
        // An unknown stage ends here without starting a fight.
        if (stageInfo == null) return;
        Single<FightState>.Instance.Scene = stageInfo.scene;
        Single<FightState>.Instance.Map = stageInfo.map;
        // The left side is a fresh list holding only the player's own hero.
        Single<FightState>.Instance.LeftHeroList = new System.Collections.Generic.List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
        Single<FightState>.Instance.starList = stageInfo.star;
        Single<TreasureCaveState>.Instance.stage_id = StageId;
        // User data from the response is synced before the talent fight starts.
        GameInfo.SyncUserDataAndGetResult(fight.cache, false, false, true);
        FightCenter.GetSingle().Play(FightType.TALENT);
    }
}
