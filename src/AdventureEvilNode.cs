/*
 * Fills one row of the boss damage ranking from a WorldBossRank entry. A sort of 0 shows the local
 * player's own level and name with the entry's value and no place. Positive sorts show place,
 * level, name and value, with suffix, colours and flag chosen by place.
 */
using UnityEngine;
using NetworkFrame;

public class AdventureEvilNode : MonoBehaviour {
    public UISprite riceSprite;
    public UISprite flag;
    public UILabel RankIndex;
    public UILabel RankLabel;
    public UILabel NameLabel;
    public UILabel LvLabel;
    public UILabel AttackLabel;
    public GameObject NoRank;
    public GameObject RankInfo;

    private GameObject go;

    /// <summary>
    /// Caches gameObject on first access and reuses it afterwards.
    /// </summary>
    public GameObject Go
    {
        get {
            if (go == null)
                go = gameObject;
            return go;
        }
    }

    public void SetInfo(NetworkFrame.WorldBossRank info)
    {
        // Sort 0 takes level and name from the local player and only val from the entry. It
        // returns early, so the place styling below is skipped.
        if (info.sort == 0)
        {
            riceSprite.spriteName = "common_lister_01_badge";
            RankLabel.gradientBottom = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor .QC_Blue);
            LvLabel.text = GameCore.GameInfo.UserInfo.Level.ToString();
            NameLabel.text = GameCore.GameInfo.Name;
            AttackLabel.text = info.val.ToString();
            RankLabel.text = string.Empty;
            RankIndex.text = string.Empty;

            if (NoRank != null && RankInfo != null)
            {
                NoRank.SetActive(true);
                RankInfo.SetActive(false);
            }

            return;
        }

        // Places above 3 get their ordinal ending ("th", or "st" for 21) in blue with black outline.
        // Places 1, 2 and 3 get "st", "nd" and "rd" with their own colours, and the flag sprite
        // changes only for these three.
        if (info.sort > 3)
        {
            RankLabel.text = GameCore.Utility.OrdinalSuffix(info.sort);
            RankIndex.gradientTop = RankLabel.gradientBottom = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor .QC_Blue);
            RankIndex.effectColor = RankLabel.effectColor = Color.black;
        }
        else if (info.sort == 1)
        {
            flag.spriteName = "Risk_flag03";
            RankLabel.text = "st";
            RankIndex.gradientTop = RankLabel.gradientBottom = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor .QC_Yellow);
            RankIndex.effectColor = RankLabel.effectColor = Color.red;
        }
        else if (info.sort == 2)
        {
            flag.spriteName = "Risk_flag02";
            RankLabel.text = "nd";
            RankIndex.gradientTop = RankLabel.gradientBottom = Color.grey;
            RankIndex.effectColor = RankLabel.effectColor = Color.black;
        }
        else if (info.sort == 3)
        {
            flag.spriteName = "Risk_flag02";
            RankLabel.text = "rd";
            RankIndex.gradientTop = RankLabel.gradientBottom = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Orange);
            RankIndex.effectColor = RankLabel.effectColor = Color.black;
        }

        RankIndex.text = info.sort.ToString();
        LvLabel.text = info.lv.ToString();
        NameLabel.text = info.name.ToString();
        AttackLabel.text = info.val.ToString();

        // NoRank and RankInfo are optional and toggle only when both are assigned.
        if (NoRank != null && RankInfo != null)
        {
            NoRank.SetActive(false);
            RankInfo.SetActive(true);
        }
    }
}
