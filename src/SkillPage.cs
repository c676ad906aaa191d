/*
 * Drives the skill training page. Awake binds components, creates the menu bar and the detail and
 * rune panels, and places one TrainSkillView under each of five position anchors; it also
 * subscribes to events that OnDestroy removes. RefreshView rebuilds the slot models from the
 * user's skill positions and reselects the remembered position (mSelectedPos) or the first slot.
 * It then pushes that slot into SkillDetails. Slot selection, the level-up event and the reset
 * response all lead back to UpdateSkillDetails or RefreshView. The static ShowNotification reports
 * whether any unlocked position can level up now.
 */
using UnityEngine;
using static UIComponentAttribute;
using System.Collections.Generic;
using System;
using System.Linq;
using GameCore;
using NetworkFrame;
using ResourceLoad;

public class SkillPage : GameCore.View
{
    [UIComponent("IntoStar", E_KeyType.Name, true)]
    public UIAnimController IntoStarAnim;

    [UIComponent("RepeatBg", E_KeyType.Name, true)]
    RepeatBackground mRepeatBg;

    [UIComponent("Details", E_KeyType.Name, true)]
    GameObject mDetailsObject;
    /// <summary>
    /// SkillDetails and RuneDetails are added as components in Awake onto the bound objects, so
    /// they are null until Awake runs.
    /// </summary>
    SkillDetails mDetail;

    [UIComponent("RuneList", E_KeyType.Name, true)]
    GameObject mRuneListObject;
    RuneDetails mRuneDetails;

    [UIComponent("SkillList", E_KeyType.Name, true)]
    SelectableContainer mSkillList;

    [UIComponent("SkillPos1", E_KeyType.Name, true)]
    Transform mSkillPos1;

    [UIComponent("SkillPos2", E_KeyType.Name, true)]
    Transform mSkillPos2;

    [UIComponent("SkillPos3", E_KeyType.Name, true)]
    Transform mSkillPos3;

    [UIComponent("SkillPos4", E_KeyType.Name, true)]
    Transform mSkillPos4;

    [UIComponent("SkillPos5", E_KeyType.Name, true)]
    Transform mSkillPos5;

    [UIComponent("ResetButton", E_KeyType.Name, true)]
    BtnView mResetButton;

    [UIComponent("GuideBtn", E_KeyType.Name, true)]
    GameObject mGuideBtnObj;

    [UIComponent("AttackSprite", E_KeyType.Name, true)]
    UISprite mAttackSprite;

    BtnModel mResetButtonModel = new BtnModel();

    Menubar mMenuBar;
    TabMenu trainMenu;

    /// <summary>
    /// Position (the model ID) of the selected slot. It is kept across refreshes, overwritten by a
    /// numeric page argument, and reset to 0 on login.
    /// </summary>
    private int mSelectedPos;

    private List<Transform> mSkillPosList = new List<Transform>();
    private List<SelectableView> mSkillViews = new List<SelectableView>();
    private List<SkillNodeModel> mSkillListModel = new List<SkillNodeModel>();
    
    void Awake()
    {
        // Has to run first so the attribute-bound fields are filled before the code below uses
        // them.
        UIComponentAttribute.InitComponents(this.gameObject, this);

        mMenuBar = GameCore.Single<GameCore.UIHandler>.Instance.CreateUnit(
            "Menubar",
            typeof(Menubar),
            transform, 1, Components).GetComponent<Menubar>();

        mDetail = mDetailsObject.AddComponent<SkillDetails>();
        mRuneDetails = mRuneListObject.AddComponent<RuneDetails>();
        // Clicking the rune panel's mask goes back to the skill view.
        UIEventListener.Get(mRuneDetails.MaskSpriteObj).onClick = ReturnSkill;

        mDetail.RuneDetails = mRuneDetails;
        
        mSkillPosList.Add(mSkillPos1);
        mSkillPosList.Add(mSkillPos2);
        mSkillPosList.Add(mSkillPos3);
        mSkillPosList.Add(mSkillPos4);
        mSkillPosList.Add(mSkillPos5);

        // Creates one view per anchor in SkillPos1..5 order, so mSkillViews index i belongs to
        // anchor i.
        for (int i = 0; i < mSkillPosList.Count; i++)
        {
            GameObject instance = GameCore.Single<GameCore.UIHandler>.Instance.GetUnitInstance("TrainSkillUnit");
            instance.transform.parent = mSkillPosList[i];
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            TrainSkillView view = instance.GetComponent<TrainSkillView>();
            view.SetDepth(2);
            mSkillViews.Add(view);
        }

        mResetButtonModel.LabelMsg = Localization.Get("ResetSkillPoint");
        mResetButtonModel.EventHandler = new EventDelegate(OnReset); 
        mResetButton.Initialize(mResetButtonModel);
        
        GameCore.Single<GameCore.UIHandler>.Instance.AddControl("SkillPage", "TopBar", 4);
        // The tab menu arrives through a callback, which initializes it and selects tab index 3
        // once it loads.
        GameCore.Single<GameCore.UIHandler>.Instance.AddControl("SkillPage", "TabMenu", 0, (GameObject go) =>
        {
            trainMenu = go.GetComponent<TabMenu>();
            trainMenu.Initalize(TrainMenuHelper.TabModelList);
            trainMenu.Selector.Select(3);
        });

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;

        GameCore.Single<GameCore.EventManager>.Instance.AddListener("SkillUpdate", RefreshView);
        GameCore.Single<GameCore.EventManager>.Instance.AddListener<bool>("SkillPageSetBack", SetBack);
        GameCore.Single<GameCore.EventManager>.Instance.AddListener("Login", OnLogin);
        GameCore.Single<GameCore.EventManager>.Instance.AddListener("NextLevelUpSkill", NextLevelUpSkillUp);

    }

    

    public override void RefreshView()
    {
        // The page argument is split on '&'. A leading integer selects that position, and the
        // argument is then cleared so later refreshes keep the user's own choice. For example,
        // "2&x" selects position 2.
        string[] parameters = GameCore.Single<GameCore.UIHandler>.Instance.GetPageInfo("SkillPage").arg.Split(new char[] { '&' });
        int pos;
        if (parameters.Length > 0 && int.TryParse(parameters[0], out pos))
        {
            // goto specific train skill page.
            mSelectedPos = pos;
            GameCore.Single<GameCore.UIHandler>.Instance.GetPageInfo("SkillPage").arg = string.Empty;
        }

        base.RefreshView();
        mRuneListObject.SetActive(false);
        mRepeatBg.DoReposition();

        mAttackSprite.spriteName = "attack0" + ((int)GameInfo.UserInfo.Occupation).ToString();

        mSkillList.Views = mSkillViews;

        // Fills mSkillListModel in place through SkillModelConvertor; Filter returns true only for
        // index 0, and ShowNotification likewise starts at index 1.
        GameInfo.UserInfo.SPos.ConvertToListWithIndex<int, SkillNodeModel>(ref mSkillListModel, SkillModelConvertor, Filter);

        mSkillList.SelecableList = mSkillListModel;
        mSkillList.SelectCallback = OnSkillSelect;
        
        mSkillList.Refresh();

        SkillNodeModel model = null;
        for (int i = 0; i < mSkillListModel.Count; i++)
        {
            if (mSkillListModel[i].ID == mSelectedPos) { model = mSkillListModel[i]; }
        }

        // Falls back to the first model when no ID matches mSelectedPos; an empty model list makes
        // this index throw.
        if (model == null) model = mSkillListModel[0];
        UpdateSkillDetails(model);

        // Whenever the rune panel is inactive at this point, the rune choice is cleared and the
        // back button reverts to its default.
        if (!mRuneListObject.activeInHierarchy)
        {
            mDetail.ClearSeletedRune();
        }

        SetBack(mRuneListObject.activeInHierarchy);

        // Reset is enabled only when the user has consumed skill points.
        mResetButtonModel.IsEnabled = SkillHelper.ConsumedSkillPoints(GameInfo.UserInfo) > 0;

        mResetButton.Initialize(mResetButtonModel);

    }
    /// <summary>
    /// While the rune list is shown, back refreshes the page and the details instead of running the
    /// menu bar's default action; otherwise the default is restored.
    /// </summary>
    void SetBack(bool runeShown)
    {
        if (runeShown)
        {
            mMenuBar.SetBack(() => 
            {
                RefreshView();
                mDetail.Refresh();
            });
        }
        else
        {
            mMenuBar.ResetCallBack();
        }
    }
    void ReturnSkill(GameObject go)
    {
        RefreshView();
        mDetail.ClearSeletedRune();
        mDetail.Refresh();
    }
    /// <summary>
    /// Fills a reused model for one slot index. ID is the position rather than the skill id, and
    /// the rest of the page relies on that for selection and LevelLimit. Locked slots always get
    /// the "-" icon.
    /// </summary>
    void SkillModelConvertor(int skillLv, SkillNodeModel target, int index)
    {
        int position = index;
        int skillId = SkillHelper.GetSkillId((int)GameInfo.UserInfo.Occupation, index);

        target.Style = TalentNodeStyle.Border;
        target.ID = position;
        target.SkillId = skillId;
        target.Level = GameInfo.UserInfo.GetSkillLevel(skillId);
        target.RuneId = GameInfo.UserInfo.GetEquipedRuneId(target.SkillId);

        int runePos = StaticDatar.G.m_NSkillFw_dic.ContainsKey(target.RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[target.RuneId].pos
            : 0;
        // Takes the icon of the first variant matching the rune position, or "-" when none
        // matches. For example, rune position 2 against variants with r_p 0 and 1 gives "-".
        string icon = SkillHelper.Table.ContainsKey(skillId)
            ? SkillHelper.Table.GetElement(skillId).Coll.Where(skill => skill.r_p == runePos).Select(skill => skill.i.ToString()).DefaultIfEmpty("-").First()
            : "-";

        target.IsLocked = SkillHelper.IsLocked(GameInfo.UserInfo.Occupation, position);

        target.Icon = target.IsLocked ? "-" : icon;
        target.IsSelected = mSelectedPos == position;
        target.UnlockedLv = SkillHelper.UnlockedLv(GameInfo.UserInfo.Occupation, position);
    }

    bool Filter(int skillId, int index)
    {
        return index == 0;
    }

    /// <summary>
    /// ClearSelectedId runs before the new selection, and mSelectedPos is updated so later
    /// refreshes keep this slot.
    /// </summary>
    void UpdateSkillDetails(object data)
    {
        var model = data as SkillNodeModel;
        mDetail.ClearSelectedId();
        mSkillList.Select(model.ID);
        mSelectedPos = model.ID;

        mDetail.SetInfo(model.SkillId, mSelectedPos);
    }

    /// <summary>
    /// Pending click and press requests in the detail panel are committed before switching slots.
    /// </summary>
    void OnSkillSelect(object data)
    {
        mDetail.CommitClickRequests();
        mDetail.CommitPressRequests();
        UpdateSkillDetails(data);
    }

    /// <summary>
    /// Selects the first slot, in model order, that can reach its next level:
    /// SkillLevelUpSurfficient passes, the slot is below its max level, and the user level is at
    /// least LevelLimit. For example, curLev 4 checks level 5. If no slot qualifies, the selection
    /// is left unchanged.
    /// </summary>
    void NextLevelUpSkillUp()
    {
        for (int i = 0; i < mSkillListModel.Count; i++)
        {
            var skillListModel = mSkillListModel[i];
            int curLev = GameInfo.UserInfo.GetSkillLevel(skillListModel.SkillId);
            int nextLev = curLev + 1;


            // LevelLimit takes the slot ID (the position), while the other checks use SkillPos of
            // the skill id.
            int limitLevel = SkillHelper.LevelLimit(skillListModel.ID, nextLev);

            int skillGroupPos = SkillHelper.SkillPos(skillListModel.SkillId);
            //技能已解锁
            bool isllUnlocked = SkillHelper.SkillLevelUpSurfficient(GameInfo.UserInfo, skillGroupPos, nextLev);
            //技能未达上限
            bool isllMax = curLev >= SkillHelper.MaxLevel(skillGroupPos);

            //技能是否满足条件
            bool isllCanUp = GameInfo.UserInfo.Level >= limitLevel;
            //技能是否满足升级条件
            bool isSkillLevelUp = isllUnlocked && (isllMax == false) && isllCanUp;

            if (isSkillLevelUp)
            {
  
                UpdateSkillDetails(skillListModel);
                break;
            }
        }
    }

    /// <summary>
    /// Removes the same four listeners that Awake added.
    /// </summary>
    void OnDestroy()
    {
        GameCore.Single<GameCore.EventManager>.Instance.RemoveListener("SkillUpdate", RefreshView);
        GameCore.Single<GameCore.EventManager>.Instance.RemoveListener<bool>("SkillPageSetBack", SetBack);
        GameCore.Single<GameCore.EventManager>.Instance.RemoveListener("Login", OnLogin);
        GameCore.Single<GameCore.EventManager>.Instance.RemoveListener("NextLevelUpSkill", NextLevelUpSkillUp);
    }

    public override void CloseView()
    {
        base.CloseView();
        CharacterPage.BackFromSky = true;
    }
    void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(1);
    }

    void OnLogin()
    {
        mSelectedPos = 0;
    }

    /// <summary>
    /// Static, so it can run without the page open. Positions from index 1 upward are checked with
    /// the same rule as NextLevelUpSkillUp, but locked positions are skipped and the index is used
    /// as the position for every lookup. Returns true at the first position that can level up.
    /// </summary>
    public static bool ShowNotification()
    {
        for (int index = 1; index < GameInfo.UserInfo.SPos.Count; index++)
        {
            #region 遍历技能展示栏技能
            int position = index;
            int skillId = SkillHelper.GetSkillId((int)GameInfo.UserInfo.Occupation, position);


            #region 当前技能显示
            //技能未解锁
            bool isllLocked = SkillHelper.IsLocked(GameInfo.UserInfo.Occupation, position);
            if (isllLocked) continue;
            #endregion

            int curLev = GameInfo.UserInfo.GetSkillLevel(skillId);
            int nextLev = curLev + 1;


            int limitLevel = SkillHelper.LevelLimit(position, nextLev);

            //技能已解锁
            bool isllUnlocked = SkillHelper.SkillLevelUpSurfficient(GameInfo.UserInfo, position, nextLev);
            //技能是否满足条件
            bool isllCanUp = GameInfo.UserInfo.Level >= limitLevel;
            //技能未达上限
            bool isllMax = curLev >= SkillHelper.MaxLevel(position);
            //技能是否满足升级条件
            bool isSkillLevelUp = !isllMax && isllCanUp && isllUnlocked;


            if (isSkillLevelUp)
                return true;
            #endregion
        }

        return false;
    }

    void OnReset()
    {
        // The cost comes from the "SkillResetSub" base entry, or 0 when that entry is absent;
        // int.Parse throws on a non-numeric value.
        int resetCost = StaticDatar.G.m_base_dic.ContainsKey("SkillResetSub")
            ? int.Parse(StaticDatar.G.m_base_dic["SkillResetSub"].val)
            : 0;

        // Without enough diamonds nothing happens; otherwise a confirm dialog is shown.
        if (GameInfo.CheckResource(CostResourceType.Diamond, resetCost))
        {
            // confirm reset.
            GameCore.Single<GameCore.UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty,
                string.Concat(Localization.Get(4181), "&10001&", resetCost.ToString(), "&", Localization.Get("SkillResetPointsMsg")),
                (string msg) =>
                {
                    // Only the "confirm" result sends the reset request, carrying the session
                    // cookie.
                    if (msg == "confirm")
                    {
                        // confirmed.
                        var networkArg = new NetworkArgument();
                        networkArg.AddParam("$id", (string)GameInfo.Cookie);

                        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SKILL_RESET, networkArg, OnResetResponse);
                        
                    }
                });
        }
    }

    /// <summary>
    /// Syncs user data from the response cache, resets runes locally, then rebuilds the page.
    /// </summary>
    void OnResetResponse(uint id, object msg)
    {
        var netMsg = msg as NetMsg;
        GameInfo.SyncUserDataAndGetResult(netMsg.cache, false, false, true);
        GameInfo.UserInfo.ResetRune();
        RefreshView();
    }
}
