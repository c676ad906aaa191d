/*
 * Fills one pooled scoreboard row from the ScoreboardItemModel held in m_data. Refresh sets the
 * player info and club label, chooses a flag style for ranks 1 to 3 or a plain rank label
 * otherwise, and switches between the player block and the union block by Type. It also shows the
 * stat object whose index equals Type. A portrait click opens another player's character page.
 */
using System.Collections.Generic;
using UnityEngine;
using ResourceLoad;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 列表条目.
/// </summary>
public class ScoreboardItemNode : UIPoolListNode
{
    /// <summary>
    /// 一级界面的等级排行条目对象.
    /// </summary>
    [UIComponent("LevelObj", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLevelObj;

    /// <summary>
    /// 一级界面的战力排行条目对象.
    /// </summary>
    [UIComponent("FightValue", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mFightValueObj;

    /// <summary>
    /// 一级界面的成就排行条目对象.
    /// </summary>
    [UIComponent("Achievement", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mAchievementObj;

    /// <summary>
    /// 军团战力排行条目对象.
    /// </summary>
    [UIComponent("UnionFightValueObj", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mUnionFightValueObj;

    /// <summary>
    /// 二级界面的战力label.
    /// </summary>
    [UIComponent("FightValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mFightValueLabel;

    /// <summary>
    /// 二级界面的等级Label.
    /// </summary>
    [UIComponent("LevelLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mLvLabel;

    /// <summary>
    /// 二级界面的成就Label.
    /// </summary>
    [UIComponent("AchievementLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mAchievementLabel;

    /// <summary>
    /// 军团战力排行的Label.
    /// </summary>
    [UIComponent("UnionFightValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mUnionFightValueLabel;

    /// <summary>
    /// 玩家信息的组件.
    /// </summary>
    [UIComponent("PlayerInfoUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private PlayerInfoUnit mPlayerInfo;

    /// <summary>
    /// 公会名称.
    /// </summary>
    [UIComponent("ClubLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mClubLabel;

    /// <summary>
    /// 英杰头像.
    /// </summary>
    [UIComponent("portrait", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mPortrait;

    /// <summary>
    /// 旗子.
    /// </summary>
    [UIComponent("Flag", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mFlag;

    /// <summary>
    /// 普通对象.
    /// </summary>
    [UIComponent("Normal", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mNormal;

    /// <summary>
    /// 普通，排名的Label.
    /// </summary>
    [UIComponent("NormalRankLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mNormalRankLabel;

    /// <summary>
    /// 旗子的样式.
    /// </summary>
    [UIComponent("FlagSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mFlagSprite;

    /// <summary>
    /// 前3名的Label.
    /// </summary>
    [UIComponent("FlagRankLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mFlagRankLabel;

    /// <summary>
    /// 前3名的Label.
    /// </summary>
    [UIComponent("FlagThLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mFlagThLabel;

    /// <summary>
    /// 军团名称.
    /// </summary>
    [UIComponent("UnionNameLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mUnionNameLabel;

    /// <summary>
    /// 军团排行信息.
    /// </summary>
    [UIComponent("UnionInfo", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mUnionInfoObj;

    /// <summary>
    /// 玩家信息.
    /// </summary>
    [UIComponent("PlayerInfoUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mPlayerInfoObj;

    /// <summary>
    /// 图标.
    /// </summary>
    [UIComponent("icon", UIComponentAttribute.E_KeyType.Name, true)]
    private UITexture mIcon;

    /// <summary>
    /// 展示类型.
    /// </summary>
    private List<GameObject> mTypeObjectList = new List<GameObject>();

    /// <summary>
    /// 条目数据.
    /// </summary>
    public ScoreboardItemModel Data
    {
        get
        {
            // Null when m_data holds something other than a ScoreboardItemModel.
            return m_data as ScoreboardItemModel;
        }
    }

    /// <summary>
    /// 初始化节点.
    /// </summary>
    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // The insertion order sets the index that Refresh compares with Data.Type: 0 level, 1
        // fight value, 2 achievement, 3 union fight value.
        mTypeObjectList.Add(mLevelObj);
        mTypeObjectList.Add(mFightValueObj);
        mTypeObjectList.Add(mAchievementObj);
        mTypeObjectList.Add(mUnionFightValueObj);
        UIEventListener.Get(mPortrait).onClick = OnInfo;
    }

    /// <summary>
    /// 数据刷新.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        // 基本数据
        mFightValueLabel.text = Data.ap.ToString();
        // An empty skin list passes 0 as the skin.
        mPlayerInfo.SetInfo(
            Data.name, Data.zhiye,
            Data.lv, Data.vip, -1, Data.skin.Count > 0 ? Data.skin[0] : 0);

        // The club is shown wrapped in angle brackets. An empty club clears the label, so a
        // previous item's club does not stay on it.
        if (!string.IsNullOrEmpty(Data.club))
        {
            mClubLabel.text = "<" + Data.club + ">";
        }
        else
        {
            mClubLabel.text = string.Empty;
        }

        // sort is zero-based, so values 0 to 2 get a flag. Example: sort 0 shows "1" with "st".
        if (Data.sort < 3)
        {
            // 前3名.
            mFlag.SetActive(true);
            mNormal.SetActive(false);
            // Each of ranks 1 to 3 sets its own gradient and outline colours. A negative sort
            // still enters this branch but matches no case, so the earlier styling stays.
            switch (Data.sort)
            {
                case 0:
                    mFlagSprite.spriteName = "Risk_flag03";
                    mFlagRankLabel.gradientTop = Color.yellow;
                    mFlagRankLabel.gradientBottom = Color.white;
                    mFlagRankLabel.effectColor = new Color(0.6117f, 0.0f, 0.0f);
                    mFlagThLabel.text = "st";
                    mFlagThLabel.gradientBottom = Color.yellow;
                    mFlagThLabel.gradientTop = Color.white;
                    mFlagThLabel.effectColor = new Color(0.6117f, 0.0f, 0.0f);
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
                    mFlagSprite.spriteName = "Risk_flag02";
                    mFlagRankLabel.gradientTop = new Color(0.7058f, 0.4823f, 0.0f);
                    mFlagRankLabel.gradientBottom = new Color(0.9843f, 0.9647f, 0.6431f);
                    mFlagRankLabel.effectColor = new Color(0.3176f, 0.2156f, 0.0f);
                    mFlagThLabel.text = "rd";
                    mFlagThLabel.gradientBottom = new Color(0.7058f, 0.4823f, 0.0f);
                    mFlagThLabel.gradientTop = new Color(0.9843f, 0.9647f, 0.6431f);
                    mFlagThLabel.effectColor = new Color(0.3176f, 0.2156f, 0.0f);
                    break;
            }

            mFlagRankLabel.text = (Data.sort + 1).ToString();
        }
        else
        {
            // 普通.
            mFlag.SetActive(false);
            mNormal.SetActive(true);
            // Example: sort 5 shows "6".
            mNormalRankLabel.text = (Data.sort + 1).ToString();
        }

        mPlayerInfoObj.SetActive(Data.Type != (int)ScoreboardType.Union);
        mUnionInfoObj.SetActive(Data.Type == (int)ScoreboardType.Union);
        if (Data.Type == (int)ScoreboardType.Union)
        {
            // icon is parsed as an int; a failed parse leaves 0, which is then looked up in
            // m_NTalent_dic. The texture is applied when the load callback runs.
            int title = 0;
            int.TryParse(Data.icon, out title);
            TextureHandler.Instance.LoadTalentIcon(StaticDatar.GetSingle().m_NTalent_dic.GetElement(title).icon, (texture) =>
            {
                this.mIcon.mainTexture = texture;
            });
        }

        // Shows only the object whose index equals Type; a Type outside 0 to 3 hides all four.
        for (int i = 0; i < mTypeObjectList.Count; i++)
        {
            mTypeObjectList[i].SetActive(Data.Type == i);
        }

        // val fills the fight, achievement and union labels alike; only the object picked by Type
        // is visible.
        mFightValueLabel.text = Data.val.ToString();
        mLvLabel.text = Data.lv.ToString();
        mAchievementLabel.text = Data.val.ToString();
        mUnionFightValueLabel.text = Data.val.ToString();
        mUnionNameLabel.text = Data.name;
    }

    /// <summary>
    /// 查看详细信息
    /// </summary>
    /// <param name="gp">Gp.</param>
    private void OnInfo(GameObject gp)
    {
        // The ObscuredString cast compares the row's uid with the local player's UID, so clicking
        // your own row does nothing.
        if ((ObscuredString)Data.uid == GameInfo.UID)
        {
            return;
        }

        // The page name and the uid are joined with "&" into a single string.
        UIHandler.Instance.ShowPage("CharacterInfoPage&" + Data.uid);
    }
}
