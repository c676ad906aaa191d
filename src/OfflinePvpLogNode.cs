/*
 * Shows one offline PvP fight log entry. Refresh reads the OfflinePvpLogNodeModel behind m_data
 * and writes into the bound widgets: win or lose text, level, name, time, a rank change arrow and
 * an occupation icon. Awake binds the widgets and wires the info button, which opens the
 * opponent's character page using the model's UID.
 */
using GameCore;
using UnityEngine;

/// <summary>
/// The view for Pvp log node
/// </summary>
public class OfflinePvpLogNode : UIPoolListNode
{
    [UIComponent("NameLabel")]
    private UILabel mNameLabel;
    [UIComponent("LvLabel")]
    private UILabel mLvLabel;
    [UIComponent("IconSprite")]
    private UISprite mIconSprite;
    [UIComponent("WinLoseLabel")]
    private UILabel mWinLoseLabel;
    [UIComponent("TimeLabel")]
    private UILabel mTimeLabel;
    [UIComponent("RankDiff")]
    private GameObject mRankDiffObject;
    [UIComponent("ArrowSprite")]
    private UISprite mArrowSprite;
    [UIComponent("RankLabel")]
    private UILabel mRankLabel;
    [UIComponent("InfoButton")]
    private BtnView mInfoButton;

    private BtnModel mInfoBtnModel = new BtnModel();

    public OfflinePvpLogNode()
    {
    }

    /// <summary>
    /// This is null when m_data holds any other type, so Refresh and OnInfo need the list to supply
    /// OfflinePvpLogNodeModel items.
    /// </summary>
    public OfflinePvpLogNodeModel Data { get { return m_data as OfflinePvpLogNodeModel; } }

    private void Awake()
    {
        // This must run first, because the button and label fields used below are filled by this
        // call.
        UIComponentAttribute.InitComponents(this.gameObject, this);
        mInfoBtnModel.LabelMsg = Localization.Get("OfflinePvpInfoBtn");
        mInfoBtnModel.EventHandler = new EventDelegate(OnInfo);
        mInfoButton.Initialize(mInfoBtnModel);
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Data.IsWin)
        {
            mWinLoseLabel.text = Localization.Get("OfflinePvpWin");
            mWinLoseLabel.gradientTop = new Color(0.7215f, 0.7647f, 0.1568f);
        }
        else
        {
            mWinLoseLabel.text = Localization.Get("OfflinePvpLose");
            mWinLoseLabel.gradientTop = new Color(0.5215f, 0.5215f, 0.5215f);
        }
        mLvLabel.text = Data.Level.ToString();
        mNameLabel.text = Data.Name;
        mTimeLabel.text = Data.Time;

        // Only a two-element list, read as before and after, shows a change. An empty list, which
        // the log page builds when the server sends none, hides the widget.
        if (Data.FromTo.Count == 2)
        {
            mRankDiffObject.SetActive(true);

            // Traced: FromTo [10, 4] gives diff -6, so the down sprite is picked and the label
            // below reads 6.
            int diff = Data.FromTo[1] - Data.FromTo[0];
           if (diff < 0)
            { //名次下降
                mArrowSprite.spriteName = "zsd_down";
                mRankLabel.gradientTop = new Color(0.0941f, 0.6196f, 0.0196f);
                mRankLabel.gradientBottom = new Color(0.6196f, 1f, 0.4549f);
                mRankLabel.effectColor = new Color(0.0431f, 0.3764f, 0.0235f);
            }
            else if (diff > 0)
            {//名次上升
                mArrowSprite.spriteName = "zsd_up";
                mRankLabel.gradientTop = new Color(1f, 0.149f, 0.1215f);
                mRankLabel.gradientBottom = new Color(0.9725f, 0.49f, 0.2f);
                mRankLabel.effectColor = new Color(0.3843f, 0.1019f, 0.0078f);
            }
            else
            {
                // When there is no change the widget is hidden, though the label below is still
                // set to 0.
                mRankDiffObject.SetActive(false);
            }
            mRankLabel.text = Mathf.Abs(diff).ToString();
        }
        else
        {
            mRankDiffObject.SetActive(false);
        }

        // The occupation is padded to two digits, so occupation 3 becomes the sprite name
        // "zhiye03".
        mIconSprite.spriteName = string.Format("zhiye{0:00}", Data.Occupation);
    }

    private void OnInfo()
    {
        Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&" + Data.UID);
    }
}
