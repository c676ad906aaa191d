/*
 * Turns a network challenger record into a row of an arena ranking list and draws that row.
 * ArenaUniInfo copies the name and level, scales the raw value down by ten into a whole score, and
 * keeps the zero-based sort position. ArenaRankUnit.Refresh reads that object back from the pooled
 * node's data, fills the labels, styles the first three places differently from the rest, and
 * looks up a rank tier from the score.
 */
using UnityEngine;

public class ArenaUniInfo
{
    public ArenaPage page;
    public UIScrollView view;
    public string Name;
    public int Level;
    public int score;
    public int order;
    public ArenaUniInfo(ArenaPage _page, NetworkFrame.ChallengerInfo _row)
    {
        page = _page;
        Name = _row.name;
        Level = _row.lv;
        // Mathf.RoundToInt rounds halves to the even integer, so val 1225 gives 122.5 and then
        // 122, while 1235 gives 124.
        float tmpScore = _row.val / 10f;
        score = Mathf.RoundToInt(tmpScore);
        // Zero-based: Refresh shows order + 1, so sort 0 is shown as 1.
        order = _row.sort;
    }
}
public class ArenaRankUnit : UIPoolListNode
{
    public UILabel mNameLabel;
    public UILabel mLvLabel;
    public UILabel mScoreLabel;    
    //段位图标
    public UISprite mDuanWeiPic;
    public UILabel  mDuanWeiLabel;
    public UILabel mOrderLabel;
    public UILabel mOrderTailLabel;
    public UISprite mFlag;
    public UISprite mFlower;
    public UISprite mFlower1;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public ArenaUniInfo Data
    {
        // The as-cast gives null when the node holds some other type of data.
        get { return m_data as ArenaUniInfo; }
    }
    public override void Refresh()
    {
        base.Refresh();        
        mNameLabel.text = Data.Name;
        mLvLabel.text = "Lv" + Data.Level;
        mScoreLabel.text = Data.score.ToString();

        mOrderLabel.text = (Data.order + 1).ToString();

        // Orders 0 to 2 have fixed suffixes, a flag and mFlower. Second and third place share one
        // flag sprite. Every other place hides the flag and mFlower and shows mFlower1.
        switch (Data.order)
        {
            case 0:
                mOrderTailLabel.text = "st";
                // Each of the first three cases resets mFlag, mFlower and mFlower1 along with the
                // colours. A pooled row may have held a different place before, so every setting
                // must be written again.
                mFlag.spriteName = "Risk_flag03"; //类型
                mFlag.enabled = true;
                mFlower.enabled = true;
                mFlower1.enabled = false;

                mOrderLabel.gradientTop = Color.yellow;
                mOrderTailLabel.gradientTop = Color.yellow;

                mOrderLabel.gradientBottom = Color.white; //下
                mOrderTailLabel.gradientBottom = Color.white;

                mOrderLabel.effectColor = Color.red;
                mOrderTailLabel.effectColor = Color.red;
                break;
            case 1:
                mOrderTailLabel.text = "nd";
                mFlag.spriteName = "Risk_flag02"; //类型
                mFlag.enabled = true;
                mFlower.enabled = true;
                mFlower1.enabled = false;

                mOrderLabel.gradientTop = Color.gray;
                mOrderTailLabel.gradientTop = Color.gray;

                mOrderLabel.gradientBottom = Color.white; //下
                mOrderTailLabel.gradientBottom = Color.white;

                mOrderLabel.effectColor = Color.black;
                mOrderTailLabel.effectColor = Color.black;
                break;
            case 2:
                mOrderTailLabel.text = "rd";
                mFlag.spriteName = "Risk_flag02"; //类型
                mFlag.enabled = true;
                mFlower.enabled = true;
                mFlower1.enabled = false;

                mOrderLabel.gradientTop = new Color(0.7f, 0.5f, 0); //棕色
                mOrderTailLabel.gradientTop = new Color(0.7f, 0.5f, 0);

                mOrderLabel.gradientBottom = Color.yellow;
                mOrderTailLabel.gradientBottom = Color.yellow;

                mOrderLabel.effectColor = Color.black;
                mOrderTailLabel.effectColor = Color.black;
                break;
            default:
                mOrderLabel.gradientTop = Color.white;
                mOrderTailLabel.gradientTop = Color.white;

                mOrderLabel.gradientBottom = new Color(0, 0.25f, 0.35f);
                mOrderTailLabel.gradientBottom = new Color(0, 0.25f, 0.35f);

                mOrderLabel.effectColor = Color.black;
                mOrderTailLabel.effectColor = Color.black;

                // The suffix comes from the displayed number, not the stored order; order 3 asks
                // for the suffix of 4.
                mOrderTailLabel.text = GameCore.Utility.OrdinalSuffix(Data.order + 1);

                mFlag.enabled = false;
                mFlower.enabled = false;
                mFlower1.enabled = true;
                break;
        }
        // The tier lookup uses the rounded score, not the raw value.
        JDarenaRank jDuan = ArenaState.GetDuanweiByScore(Data.score);

        mDuanWeiLabel.text = jDuan.name;
        // Sprite name is "lv0" plus the tier number, so tier 3 gives "lv03".
        mDuanWeiPic.spriteName = "lv0" + jDuan.duanwei;//段位图片
    }
}
