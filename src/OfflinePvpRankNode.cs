/*
 * Shows one row of the offline PvP scoreboard. OfflinePvpRankNodeModel adds a reward flag to the
 * server's ChallengerInfo. OfflinePvpRankNode.Refresh turns that model into a fight value, player
 * info, club name, rank badge and rank reward count. Tapping the portrait opens that player's
 * character page by uid.
 */
using GameCore;
using UnityEngine;

/// <summary>
/// The data model for offline pvp rank node
/// </summary>
public class OfflinePvpRankNodeModel : NetworkFrame.ChallengerInfo
{
    /// <summary>
    /// Decides whether the rank reward widget shows on this row.
    /// </summary>
    public bool ShowReward;
}


/// <summary>
/// The view for Pvp rank node
/// </summary>
public class OfflinePvpRankNode : UIPoolListNode
{
    [UIComponent("RankReward")]
    private GameObject mRankRewardObject;
    [UIComponent("RewardCountLabel")]
    private UILabel mRewardCountLabel;
    [UIComponent("FightValueLabel")]
    private UILabel mFightValueLabel;
    [UIComponent("PlayerInfoUnit")]
    private PlayerInfoUnit mPlayerInfo;
    [UIComponent("ClubLabel")]
    private UILabel mClubLabel;
    [UIComponent("portrait")]
    private GameObject mPortrait;
    [UIComponent("Flag")]
    private GameObject mFlag;
    [UIComponent("Normal")]
    private GameObject mNormal;
    [UIComponent("NormalRankLabel")]
    private UILabel mNormalRankLabel;
    [UIComponent("FlagSprite")]
    private UISprite mFlagSprite;
    [UIComponent("FlagRankLabel")]
    private UILabel mFlagRankLabel;

    [UIComponent("FlagThLabel")]
    private UILabel mFlagThLabel;
    [UIComponent("InfoButton")]
    private BtnView mInfoButton;

    private BtnModel mInfoButtonModel = new BtnModel();


    public OfflinePvpRankNode()
    {
    }

    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // The portrait, not the info button, is the click target that calls OnInfo.
        UIEventListener.Get(mPortrait).onClick = OnInfo;
    }


    public OfflinePvpRankNodeModel Data { get { return m_data as OfflinePvpRankNodeModel; } }

    public override void Refresh()
    {
        base.Refresh();

        mFightValueLabel.text = Data.ap.ToString();
        // The first skin entry is used, or 0 when the skin list is empty.
        mPlayerInfo.SetInfo(Data.name, Data.zhiye, Data.lv, Data.vip, -1, Data.skin.Count > 0 ? Data.skin[0] : 0);
        // Both branches set the label, so club text from an earlier Refresh of this node never
        // stays.
        if (!string.IsNullOrEmpty(Data.club))
        {
            mClubLabel.text = "<" + Data.club + ">";
        }
        else
        {
            mClubLabel.text = string.Empty;
        }

        // sort is zero-based, so sorts 0 to 2 are ranks 1 to 3. Each of those gets a flag with its
        // own sprite, colors and suffix, while every higher rank uses the plain label.
        if (Data.sort < 3)
        {
            mFlag.SetActive(true);
            mNormal.SetActive(false);
            switch (Data.sort)
            {
                case 0:
                    mFlagSprite.spriteName = "Risk_flag03";
                    mFlagRankLabel.gradientTop = Color.yellow;
                    mFlagRankLabel.gradientBottom = Color.white;
                    mFlagRankLabel.effectColor = new Color(0.6117f, 0, 0);
                    // The suffix label sits beside the rank number, so rank 1 reads as "1"
                    // followed by "st".
                    mFlagThLabel.text = "st";
                    mFlagThLabel.gradientBottom = Color.yellow;
                    mFlagThLabel.gradientTop = Color.white;
                    mFlagThLabel.effectColor = new Color(0.6117f, 0, 0);
                    break;
                case 1:
                    mFlagSprite.spriteName = "Risk_flag02";
                    mFlagRankLabel.gradientTop = new Color(0.5647f, 0.5647f, 0.5647f);
                    mFlagRankLabel.gradientBottom = Color.white;
                    mFlagRankLabel.effectColor = new Color(0.2352f, 0.2274f, 0.2313f);
                    mFlagThLabel.text = "nd";
                    mFlagThLabel.gradientBottom = new Color(0.5647f, 0.5647f, 0.5647f);
                    mFlagThLabel.gradientTop = Color.white;
                    mFlagThLabel.effectColor = new Color(0.2352f, 0.2274f, 0.2313f);
                    break;
                case 2:
                    // Second and third place share this flag sprite and differ only in their
                    // colors and suffix.
                    mFlagSprite.spriteName = "Risk_flag02";
                    mFlagRankLabel.gradientTop = new Color(0.7058f, 0.4823f, 0f);
                    mFlagRankLabel.gradientBottom = new Color(0.9843f, 0.9647f, 0.6431f);
                    mFlagRankLabel.effectColor = new Color(0.3176f, 0.2156f, 0);
                    mFlagThLabel.text = "rd";
                    mFlagThLabel.gradientBottom = new Color(0.7058f, 0.4823f, 0f);
                    mFlagThLabel.gradientTop = new Color(0.9843f, 0.9647f, 0.6431f);
                    mFlagThLabel.effectColor = new Color(0.3176f, 0.2156f, 0);
                    break;
            }
            mFlagRankLabel.text = (Data.sort + 1).ToString();
        }
        else
        {
            mFlag.SetActive(false);
            mNormal.SetActive(true);
            mNormalRankLabel.text = (Data.sort + 1).ToString();
        }

        mRankRewardObject.SetActive(Data.ShowReward);
        // The reward count is looked up by the one-based rank, so sort 4 asks for the reward of
        // rank 5.
        mRewardCountLabel.text = OfflinePvpController.Instance.CoreReward(Data.sort + 1).ToString();

    }

    private void OnInfo(GameObject gp)
    {
        Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&" + Data.uid);
    }
}
