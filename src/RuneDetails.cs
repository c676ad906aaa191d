/*
 * Shows a panel for one rune of a skill (name, description, cooldown, cost and an activate button)
 * and asks the server to equip that rune. SetInfo stores the skill id, the rune id and the
 * currently equipped rune, then Refresh rebuilds the display from SkillHelper.RuneSkillMap and a
 * RuneNodeModel. Pressing the button calls OnRuneActive, which sends a SyncSkillUnit request. On
 * an "ok" reply, OnSyncRune records the rune locally, sends "ActiveRune", hides the panel and
 * sends "SkillUpdate". The panel also listens for "SkillUpdate", so any skill change reruns
 * SetInfo with the last stored ids.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class RuneDetails : MonoBehaviour
{
    [UIComponent("RuneDescLabel")]
    UILabel mRuneDescLabel;
    [UIComponent("NameLabel")]
    UILabel mNameLabel;
    [UIComponent("ActiveButton")]
    BtnView mActiveButton;
    [UIComponent("Description")]
    GameObject mDescrObject;
    [UIComponent("SkillUnit")]
    TrainSkillView mSkillView;
    [UIComponent("UI_skillpage_fuwenqiehuan")]
    GameObject mRuneLightEffeectObj;
    [UIComponent("ScrollView")]
    UIScrollView mScrollView;
    [UIComponent("MaskSprite")]
    public GameObject MaskSpriteObj;

    [UIComponent("CDLabel")]
    UILabel mCDLabel;

    [UIComponent("CostResLabel")]
    UILabel mCostResLabel;

    int mSelectedSkillId;
    /// <summary>
    /// Rune equipped on the selected skill, read again in every SetInfo; compared with mRuneId to
    /// choose the Actived state and the button's active flag.
    /// </summary>
    int mEquipedRune;

    int mRuneId;

    BtnModel mActiveBtnModel = new BtnModel();
    RuneNodeModel mRuneInfo = new RuneNodeModel();
    // Use this for initialization

    new void Awake()
    {
        // Binds the [UIComponent] fields before anything reads them; the button model built below
        // is handed to mActiveButton on each Refresh.
        UIComponentAttribute.InitComponents(gameObject, this);
        mActiveBtnModel = new BtnModel();
        mActiveBtnModel.EventHandler = new EventDelegate(OnRuneActive);
        mActiveBtnModel.LabelMsg = Localization.Get("SkillActive");
        // Removed in OnDestroy, not on disable, so the registration lasts as long as the object.
        Single<EventManager>.Instance.AddListener("SkillUpdate", UpdatePage);
    }

    public void SetInfo(int skillId, int runeId)
    {
        mSelectedSkillId = skillId;
        mEquipedRune = GameInfo.UserInfo.GetEquipedRuneId(skillId);
        mRuneId = runeId;
        // Skills without a rune list return here and keep the previous display, because Refresh
        // indexes RuneSkillMap without checking the key.
        if (!SkillHelper.RuneSkillMap.ContainsKey(skillId))
        {
            return;
        }

        Refresh();
    }

    void OnEnable()
    {
		mRuneLightEffeectObj.SetActive(false);
    }

    void UpdatePage()
    {
        SetInfo(mSelectedSkillId, mRuneId);
    }

    public void Refresh()
    {
        List<JDNSkillFw> runeConfigs = SkillHelper.RuneSkillMap[mSelectedSkillId];

        JDNSkillFw targetRuneConfig = runeConfigs.Find(rune => { return rune.id == mRuneId; });
        
        // A rune id missing from this skill's list leaves every label as it was.
        if(targetRuneConfig == null)
            return;
        
        mRuneInfo.ID = targetRuneConfig.id;
        mRuneInfo.Icon = targetRuneConfig.icon;
        mRuneInfo.IsSelected = false;
        mRuneInfo.LimitLevel = targetRuneConfig.skill.lv;
        mRuneInfo.RuneId = targetRuneConfig.id;
        // IsLocked compares LimitLevel with the player's level of the skill that owns RuneId, so
        // both must be assigned before this check.
        if( mRuneInfo.IsLocked )
            mRuneInfo.State = RuneState.Locked;
        else
            mRuneInfo.State = (mEquipedRune == mRuneInfo.RuneId) ? RuneState.Actived : RuneState.Deactived;

        mNameLabel.text = mRuneInfo.Name;

        SkillNodeModel skillNodeModel = new SkillNodeModel();
        int pos = SkillHelper.SkillPos(mSelectedSkillId);
        // SkillInfo, read below for cooldown and cost, comes from this model, which is built from
        // the skill, its slot and the rune id.
        skillNodeModel.Initialize(mSelectedSkillId, pos, mRuneId);
		mSkillView.Initialize(skillNodeModel);

        // cd is scaled by 0.001 for display, e.g. 2500 becomes "2.5s".
        mCDLabel.text = (skillNodeModel.SkillInfo.cd * 0.001f).ToString() + "s";
        // Shows a cost only when both c_m and c_r are positive: c_m is printed and c_r picks the
        // key suffix, e.g. c_r 2 reads "SkillCostRes2". Otherwise it shows the "TalentNoTalent"
        // text.
        mCostResLabel.text = (skillNodeModel.SkillInfo.c_m > 0 && skillNodeModel.SkillInfo.c_r > 0)?
            skillNodeModel.SkillInfo.c_m.ToString() + Localization.Get("SkillCostRes" + skillNodeModel.SkillInfo.c_r.ToString()) : Localization.Get("TalentNoTalent");  


        mDescrObject.SetActive(mRuneInfo != null);
        if (mRuneInfo != null)
        {
            mRuneDescLabel.text = mRuneInfo.Description(GameInfo.UserInfo.GetSkillLevel(mSelectedSkillId));
			mScrollView.ResetPosition();
        }

        mActiveBtnModel.IsEnabled = (mRuneInfo != null) && !mRuneInfo.IsLocked;
        
        // True only when the shown rune differs from the equipped one.
        mActiveBtnModel.IsActived = (mRuneId != mEquipedRune);
        mActiveButton.Initialize(mActiveBtnModel);

    }

    void OnRuneActive()
    {
        mRuneLightEffeectObj.SetActive(false);

        NetworkFrame.NetworkArgument netArgument = new NetworkFrame.NetworkArgument();
        // The request carries only the session cookie and the rune id.
        netArgument.AddParam("$id", (string)GameInfo.Cookie);
        netArgument.AddParam("id", mRuneId.ToString());

        NetworkFrame.NetworkHandler.Instance.Request((uint)ProtocalEnum.SyncSkillUnit,
                                                     netArgument,
                                                     OnSyncRune);
    }

    void OnSyncRune(uint id, object msg)
    {
        NetworkFrame.StringMsg returnStr = msg as NetworkFrame.StringMsg;
        // The reply's cache is applied before the result is checked, so user data is synced even
        // when the reply is not "ok".
        GameInfo.SyncUserDataAndGetResult(returnStr.cache);
        if (returnStr.data == "ok")
        {
            // Local state changes before the events go out. RuneNodeView then plays its effect for
            // the matching id, and SkillDetails clears its selected rune.
            GameInfo.UserInfo.SetRune(mSelectedSkillId, mRuneId);
            Single<EventManager>.Instance.SendEvent<int>("ActiveRune", mRuneId);
            
            // SkillDetails has already cleared its selection on "ActiveRune", so the "SkillUpdate"
            // it handles next keeps this panel hidden.
            gameObject.SetActive(false);
            Single<EventManager>.Instance.SendEvent("SkillUpdate");

            SoundMgr.GetSingle().play_se("ui_skilltab", false, 0.0f, false);
        }
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("SkillUpdate", UpdatePage);
    }
}
