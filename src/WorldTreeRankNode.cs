/*
 * Scoreboard rows for the world tree. WorldTreeRankModel unpacks the packed score val: the floor
 * is val / 10000 and the time is 9999 minus the last four digits. A higher val therefore means a
 * higher floor or, on the same floor, a shorter time. WorldTreeRankNode draws one model per pooled
 * row: a styled flag for sorts 0–2, a plain number otherwise. Tapping the portrait opens that
 * player's character page.
 */
using UnityEngine;

/// <summary>
/// Adds no state; each getter recomputes from val on every read.
/// </summary>
public class WorldTreeRankModel : NetworkFrame.ChallengerInfo
{
    public int Floor
    {
        get
        {
            // Example: val 129874 gives 12.987..., which floors to 12.
            return Mathf.FloorToInt(val / 10000f);
        }
    }

    public string TimeRecord
    {
        get
        {
            // Continuing the example, 9999 - 9874 = 125 seconds, shown as 2:05.
            long record = 9999 - val % 10000;
            int minutes = Mathf.FloorToInt(record / 60f);
            long seconds = record % 60;
            return string.Format("{0}:{1:00}", minutes, seconds);
        }
    }
}

/// <summary>
/// Pooled rows are reused, so Refresh rewrites every label and toggles both layouts each time; this
/// includes clearing the club label, so old values never show through.
/// </summary>
public class WorldTreeRankNode : UIPoolListNode
{
    [UIComponent("FloorLabel")]
    private UILabel mFloorLabel;
    [UIComponent("TimeRecordLabel")]
    private UILabel mTimeRecordLabel;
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

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // Only the portrait is hooked to OnInfo here.
        UIEventListener.Get(mPortrait).onClick = OnInfo;
    }

    public WorldTreeRankModel Data
    {
        get { return m_data as WorldTreeRankModel; }
    }

    public override void Refresh()
    {
        base.Refresh();
        mFightValueLabel.text = Data.ap.ToString();
        mPlayerInfo.SetInfo(Data.name, Data.zhiye, Data.lv, Data.vip);
        // Wraps the club name in angle brackets, the same form the record cache stores.
        if (!string.IsNullOrEmpty(Data.club))
        {
            mClubLabel.text = "<" + Data.club + ">";
        }
        else
        {
            mClubLabel.text = string.Empty;
        }
        // sort is zero-based: values 0–2 take the flag layout, and both layouts show sort + 1, so
        // sort 1 shows 2 with the "nd" suffix.
        if (Data.sort < 3)
        {
            mFlag.SetActive(true);
            mNormal.SetActive(false);
            // Each case sets the flag sprite, the gradients, the outline color and the ordinal
            // suffix; the suffix label uses the rank label's gradient with top and bottom swapped.
            switch (Data.sort)
            {
                case 0:
                    {
                        mFlagSprite.spriteName = "Risk_flag03";
                        mFlagRankLabel.gradientTop = Color.yellow;
                        mFlagRankLabel.gradientBottom = Color.white;
                        mFlagRankLabel.effectColor = new Color(156f / 255f, 0 / 255f, 0 / 255f);
                        mFlagThLabel.text = "st";
                        mFlagThLabel.gradientBottom = Color.yellow;
                        mFlagThLabel.gradientTop = Color.white;
                        mFlagThLabel.effectColor = new Color(156f / 255f, 0 / 255f, 0 / 255f);
                        break;
                    }
                case 1:
                    {
                        mFlagSprite.spriteName = "Risk_flag02";
                        mFlagRankLabel.gradientTop = new Color(144f / 255f, 144f / 255f, 144f / 255f);
                        mFlagRankLabel.gradientBottom = Color.white;
                        mFlagRankLabel.effectColor = new Color(60f / 255f, 58f / 255f, 59f / 255f);
                        mFlagThLabel.text = "nd";
                        mFlagThLabel.gradientBottom = new Color(144f / 255f, 144f / 255f, 144f / 255f);
                        mFlagThLabel.gradientTop = Color.white;
                        mFlagThLabel.effectColor = new Color(60f / 255f, 58f / 255f, 59f / 255f);
                        break;
                    }
                case 2:
                    {
                        mFlagSprite.spriteName = "Risk_flag02";
                        mFlagRankLabel.gradientTop = new Color(180f / 255f, 123f / 255f, 0 / 255f);
                        mFlagRankLabel.gradientBottom = new Color(251f / 255f, 246f / 255f, 164f / 255f);
                        mFlagRankLabel.effectColor = new Color(81f / 255f, 55f / 255f, 0 / 255f);
                        mFlagThLabel.text = "rd";
                        mFlagThLabel.gradientBottom = new Color(180f / 255f, 123f / 255f, 0 / 255f);
                        mFlagThLabel.gradientTop = new Color(251f / 255f, 246f / 255f, 164f / 255f);
                        mFlagThLabel.effectColor = new Color(81f / 255f, 55f / 255f, 0 / 255f);
                        break;
                    }
            }
            mFlagRankLabel.text = (Data.sort + 1).ToString();
        }
        else
        {
            mFlag.SetActive(false);
            mNormal.SetActive(true);
            mNormalRankLabel.text = (Data.sort + 1).ToString();
        }
        mFloorLabel.text = Data.Floor.ToString();
        mTimeRecordLabel.text = Data.TimeRecord;
    }

    void OnInfo(GameObject go)
    {
        // Passes the row's uid as the page argument after "&".
        Single<GameCore.UIHandler>.Instance.ShowPage("CharacterInfoPage&" + Data.uid);
    }
}
