/*
 * Shows a partial-screen card for one user record: that user's occupation, the stage number tinted
 * with a difficulty colour, player info, club, the date of the recorded time and the fight value.
 * SetInfo only stores the data, and the next RefreshView draws it. Without data, RefreshView
 * returns to the previous page. The info button closes this card and opens CharacterInfoPage for
 * the same user.
 */
using UnityEngine;
using System;
using GameCore;

public class FirstKillPage : View
{
    public override bool FullScreen
    {
        get { return false; }
    }

    [UIComponent("OccFirstKillLabel")]
    private UILabel mOccFirstKillLabel = null;
    [UIComponent("StageInfoLabel")]
    private UILabel mStageInfoLabel = null;
    [UIComponent("PlayerInfoUnit")]
    private PlayerInfoUnit mPlayerInfo = null;
    [UIComponent("ClubLabel")]
    private UILabel mClubLabel = null;
    [UIComponent("KillTimeLabel")]
    private UILabel mKillTimeLabel = null;
    [UIComponent("FightValueLabel")]
    private UILabel mFightValueLabel = null;
    [UIComponent("CloseButton")]
    private UIButton mCloseBtn = null;
    [UIComponent("InfoButton")]
    private BtnView mInfoBtn = null;
    private BtnModel mInfoBtnModel = new BtnModel();

    private int mStageId;
    private Color mDifficultyColor;
    private UserData mUserInfo;

    void Awake()
    {
        // The UIComponent-tagged fields start null, and this call is what fills them, so it has to
        // come before the button wiring below.
        UIComponentAttribute.InitComponents(this.gameObject, this);

        EventDelegate.Set(mCloseBtn.onClick, OnClose);
        mInfoBtnModel.LabelMsg = Localization.Get("OfflinePvpInfoBtn");
        mInfoBtnModel.EventHandler = new EventDelegate(OnInfo);
        mInfoBtn.Initialize(mInfoBtnModel);
    }

    public override void RefreshView()
    {
        base.RefreshView();

        // Nothing has been set through SetInfo, so the page closes itself instead of drawing empty
        // labels.
        if (mUserInfo == null)
        {
            UIHandler.Instance.ShowLastPage();
            return;
        }

        mOccFirstKillLabel.text = Localization.Format("WorldTreeOccFirstKill", BasicHelper.OccupationName(mUserInfo.Occupation));
        mStageInfoLabel.text = Localization.Format("WorldTreeStageInfo", mStageId);
        mStageInfoLabel.applyGradient = true;
        mStageInfoLabel.gradientTop = mDifficultyColor;

        mPlayerInfo.SetInfo(mUserInfo.Name, (int)mUserInfo.Occupation, mUserInfo.Level, mUserInfo.Vip, -1, BasicHelper.GetHeadFrameId(mUserInfo));
        // The club name, in angle brackets, appears only when a club exists and its id is
        // positive; otherwise the label is cleared so that text from an earlier user does not
        // stay.
        if (mUserInfo.club != null && mUserInfo.club.id > 0)
            mClubLabel.text = "<" + mUserInfo.club.name + ">";
        else
            mClubLabel.text = string.Empty;

        // The "time" element is converted to a double and read as a server timestamp; only its
        // year, month and day reach the label, through the DayFormat pattern.
        DateTime time = ServerTime.Instance.ConvertFromTimestamp(Convert.ToDouble(mUserInfo.GetElement("time")));
        mKillTimeLabel.text = string.Format(Localization.Get("DayFormat"), time.Year, time.Month, time.Day);
        mFightValueLabel.text = mUserInfo.FightValue.ToString();
    }

    /// <summary>
    /// Only stores the values; the labels change on the next RefreshView.
    /// </summary>
    public void SetInfo(int stageId, Color difficultyColor, UserData userData)
    {
        mStageId = stageId;
        mDifficultyColor = difficultyColor;
        mUserInfo = userData;
    }

    private void OnClose()
    {
        UIHandler.Instance.ShowLastPage();
    }

    private void OnInfo()
    {
        // Closes this card first, then passes the same user data to CharacterInfoPage once its
        // GameObject is available in the callback.
        UIHandler.Instance.ShowLastPage();
        UIHandler.Instance.ShowPage("CharacterInfoPage", go =>
        {
            CharacterInfoPage page = go.GetComponent<CharacterInfoPage>();
            page.SetInfo(mUserInfo);
        });
    }
}
