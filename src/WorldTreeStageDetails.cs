/*
 * Fills the detail panel for one world-tree stage at a chosen difficulty and starts its fight.
 * SetInfo does the work. From the stage id and highest passed difficulty, it derives the highest
 * selectable difficulty and loads the stage config. It then sets hints, rewards, boss model,
 * challenge button, the three difficulty buttons and the first-kill record. A difficulty click
 * only changes mDifficulty and calls SetInfo again. The challenge syncs attributes before the
 * start request, and its reply sets up FightState before the fight plays.
 */
using GameCore;
using NetworkFrame;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldTreeStageDetails : MonoBehaviour
{
    [UIComponent("TitleLabel")]
    UILabel mTitleLabel;
    [UIComponent("FightValueLine")]
    CenterizedWidgetContainer mCenterizor;
    [UIComponent("FightValueLabel")]
    UILabel mFightValueLabel;
    [UIComponent("RewardGrid")]
    UINodeList mRewardGrid;
    [UIComponent("HintLabel")]
    UILabel mHintLabel;
    [UIComponent("ChallengeButton")]
    BtnView mChallengeButton;
    [UIComponent("UI_ChallengeButton_glow")]
    GameObject mChallengeBtnEffectObj;
    [UIComponent("ScaleItemUnit")]
    GameObject mRewardItemObj;
    [UIComponent("Texture")]
    UITexture mBgTexture;
    [UIComponent("MonsterRotation")]
    Transform mMonsterPos;
    [UIComponent("Passed")]
    GameObject mPassedObj;
    [UIComponent("CharacterInfo")]
    GameObject mCharacterInfoObj;
    [UIComponent("KillTime")]
    GameObject mKillTimeObj;
    [UIComponent("StageInfoLabel")]
    UILabel mStageInfoLabel;
    [UIComponent("PlayerInfoUnit")]
    PlayerInfoUnit mPlayerInfo;
    [UIComponent("ClubLabel")]
    UILabel mClubLabel;//公会名称
    [UIComponent("KillTimeLabel")]
    UILabel mKillTimeLabel;//击杀时间
    [UIComponent("CloseButton")]
    UIButton mCloseBtn;

    /// <summary>
    /// 玩家形象展示按钮
    /// </summary>
    [UIComponent("portrait")]
    UIButton portritBtn;

    /// <summary>
    /// 精英难度特效
    /// </summary>
    [UIComponent("UI_WorldTreePage_jingying")]
    GameObject mDifficultyEffect2;
    /// <summary>
    /// 魔难难度特效
    /// </summary>
    [UIComponent("UI_WorldTreePage_emeng")]
    GameObject mDifficultyEffect3;
    /// <summary>
    /// 一般难度按钮
    /// </summary>
    [UIComponent("Difficulty1")]
    GameObject DifficultyBtnObj1;
    WorldTreeDifficultyBtnView DifficultyBtn1;
    /// <summary>
    /// 精英难度按钮
    /// </summary>
    [UIComponent("Difficulty2")]
    GameObject DifficultyBtnObj2;
    WorldTreeDifficultyBtnView DifficultyBtn2;
    /// <summary>
    /// 魔难难度按钮
    /// </summary>
    [UIComponent("Difficulty3")]
    GameObject DifficultyBtnObj3;
    WorldTreeDifficultyBtnView DifficultyBtn3;
    /// <summary>
    /// Kept in the same order as mDifficultyModelList, so index i pairs button i with difficulty i
    /// + 1.
    /// </summary>
    private List<WorldTreeDifficultyBtnView> mDifficultyBtnList = new List<WorldTreeDifficultyBtnView>();
    private List<WorldTreeDifficultyBtnModel> mDifficultyModelList = new List<WorldTreeDifficultyBtnModel>();


    private BtnModel mChallengeButtonModel = new BtnModel();

    private int mStageId;
    /// <summary>
    /// Starts at -1 so the first SetInfo always resets the difficulty; a repeat call for the same
    /// stage keeps the clicked one.
    /// </summary>
    private int mLastStageId = -1;

    /// <summary>
    /// Difficulty on screen, 1 to 3; it is 0 when the passed difficulty is 0 on a stage beyond the
    /// current one.
    /// </summary>
    private int mDifficulty = 1;
    private int mPassedDifficulty;
    private int mSelectableDifficulty;
    private int mMaxDifficulty = 3;

    private JDwtree mStageInfo;

    private List<ItemModel> mRewardModelList = new List<ItemModel>();

    public WorldTreeStageDetails() { }


    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mRewardItemObj.AddComponent<ScaleItemView>();
        mRewardGrid.Awake();

        DifficultyBtn1 = DifficultyBtnObj1.AddComponent<WorldTreeDifficultyBtnView>();
        EventDelegate.Set(DifficultyBtn1.m_onClick, OnDifficultyClick);

        DifficultyBtn2 = DifficultyBtnObj2.AddComponent<WorldTreeDifficultyBtnView>();
        EventDelegate.Set(DifficultyBtn2.m_onClick, OnDifficultyClick);

        DifficultyBtn3 = DifficultyBtnObj3.AddComponent<WorldTreeDifficultyBtnView>();
        EventDelegate.Set(DifficultyBtn3.m_onClick, OnDifficultyClick);

        mDifficultyBtnList.Add(DifficultyBtn1);
        mDifficultyBtnList.Add(DifficultyBtn2);
        mDifficultyBtnList.Add(DifficultyBtn3);

        WorldTreeDifficultyBtnModel ey = new WorldTreeDifficultyBtnModel();
        ey.ID = 1;
        ey.IsSelected = false;
        ey.Selectable = true;
        ey.TabName = Localization.Get("WorldTreeDifficulty1");
        ey.Color = Color.green;
        mDifficultyModelList.Add(ey);

        WorldTreeDifficultyBtnModel jy = new WorldTreeDifficultyBtnModel();
        jy.ID = 2;
        jy.IsSelected = false;
        jy.Selectable = true;
        jy.TabName = Localization.Get("WorldTreeDifficulty2");
        jy.Color = Color.magenta;
        mDifficultyModelList.Add(jy);

        WorldTreeDifficultyBtnModel my = new WorldTreeDifficultyBtnModel();
        my.ID = 3;
        my.IsSelected = false;
        my.Selectable = true;
        my.TabName = Localization.Get("WorldTreeDifficulty3");
        my.Color = Color.red;
        mDifficultyModelList.Add(my);

        mChallengeButtonModel.LabelMsg = Localization.Get("OfflinePvpChallenge");
        mChallengeButtonModel.EventHandler = new EventDelegate(OnChallenge);

        portritBtn.onClick.Add(new EventDelegate(OnInfo));

        // Stays registered while the panel is disabled and is removed only in OnDestroy.
        Single<EventManager>.Instance.AddListener<WorldTreeRecord>("WorldTreeRecordUpdate", SyncRecord);
    }

    public void SetInfo(int stageId, int difficulty)
    {
        mStageId = stageId;
        mPassedDifficulty = difficulty;
        // An unlocked stage allows one step above the passed difficulty, capped at mMaxDifficulty:
        // passed 1 gives 2, passed 3 gives 3, and a locked stage allows only the passed
        // difficulty.
        mSelectableDifficulty = Mathf.Min(mMaxDifficulty, stageId <= WorldTreeHelper.CurStageId ? difficulty + 1 : difficulty);

        if (mStageId != mLastStageId)
        {
            mDifficulty = mSelectableDifficulty;//消除roll页后保存的上次难度，使每次进入难度为可选最高
        }

        // Stored globally so OnChallenge and OnInfo send the difficulty currently shown.
        WorldTreeHelper.CurDifficulty = mDifficulty;
        // Config key is stage id plus 10000 per difficulty, e.g. stage 12 at difficulty 2 is
        // 20012; difficulty 0 is looked up as 1.
        mStageInfo = StaticDatar.G.m_wtree_dic[mStageId + 10000 * Mathf.Max(mDifficulty, 1)];

        mTitleLabel.text = mStageInfo.desc;
        mFightValueLabel.text = mStageInfo.AP.ToString();
        mCenterizor.Reposition();

        // Locked stage: the level limit is named first, otherwise the unpassed previous stage.
        if (stageId > WorldTreeHelper.CurStageId)
        {
            if (mStageInfo.lv_limit > GameInfo.UserInfo.Level)
            {
                mHintLabel.text = Localization.Format("WorldTreeLvLimit", mStageInfo.lv_limit);
            }
            else
            {
                mHintLabel.text = string.Format(Localization.Get("WorldTreePrevStageLimitHint"), stageId - 1);
            }
        }
        else if (mDifficulty > mSelectableDifficulty)
        {
            // Reached when a clicked difficulty is above the selectable one; the hint names the
            // difficulty one below it.
            mHintLabel.text = Localization.Format("WorldTreeDifficultyLimit", Localization.Get("WorldTreeDifficulty" + (mDifficulty - 1)));
        }
        else
        {
            mHintLabel.text = string.Empty;
        }
        // Cleared at this difficulty or a higher one, which grays the rewards and shows the passed
        // mark.
        bool passed = stageId <= WorldTreeHelper.PassedStageId && mDifficulty <= mPassedDifficulty;

        mRewardModelList = BasicHelper.UnfoldItemModelList(mStageInfo.item, true);
        for (int i = 0; i < mRewardModelList.Count; i++)
        {
            mRewardModelList[i].IsGray = passed;
        }
        mRewardGrid.Initialize(mRewardModelList);

        // Unlike the challenge button this ignores the level limit, so the background can look
        // enterable while challenging is disabled.
        bool canEnter = stageId <= WorldTreeHelper.CurStageId && mDifficulty <= mSelectableDifficulty;
        mBgTexture.color = canEnter ? Color.white : Color.cyan;

        // Called once mDifficulty and mSelectableDifficulty are final, since SetModel picks the
        // gray look from them.
        SetModel(mStageInfo.boss_id1);

        mChallengeButtonModel.IsEnabled = stageId <= WorldTreeHelper.CurStageId
            && mStageInfo.lv_limit <= GameInfo.UserInfo.Level
            && mDifficulty <= mSelectableDifficulty;
        mChallengeBtnEffectObj.SetActive(mChallengeButtonModel.IsEnabled);

        mPassedObj.SetActive(passed);

        mChallengeButton.Initialize(mChallengeButtonModel);

        Color lastSelectedColor = Color.white;
        for (int i = 0; i < mDifficultyBtnList.Count; i++)
        {
            WorldTreeDifficultyBtnModel data = mDifficultyModelList[i];
            WorldTreeDifficultyBtnView view = mDifficultyBtnList[i];
            data.Selectable = data.ID <= mSelectableDifficulty;
            data.IsSelected = data.ID == mDifficulty;
            view.Initialize(data);
            // Difficulty 1 never changes the color, so an enterable stage at difficulty 1 keeps a
            // white background.
            if (data.IsSelected && i > 0) lastSelectedColor = data.Color;
            // Indices 1 and 2 are difficulties 2 and 3, whose glow effects show when those
            // difficulties are selectable.
            switch (i)
            {
                case 1:
                    mDifficultyEffect2.SetActive(data.Selectable);
                    break;
                case 2:
                    mDifficultyEffect3.SetActive(data.Selectable);
                    break;
            }
        }


        // A first-kill record is only looked up for unlocked stages; locked stages hide both
        // record blocks.
        bool hasRecord = stageId <= WorldTreeHelper.CurStageId;
        if (hasRecord)
        {
            SyncRecord(WorldTreeHelper.GetRecord(mStageId, mDifficulty, (int)GameInfo.UserInfo.Occupation));
        }
        else
        {
            mCharacterInfoObj.SetActive(false);
            mKillTimeObj.SetActive(false);
        }

        // Replaces the white tint set from canEnter with the selected difficulty's color.
        if (canEnter) mBgTexture.color = lastSelectedColor;

        // Saved last so the next SetInfo can tell whether the stage changed.
        mLastStageId = stageId;
    }
    void OnDifficultyClick()
    {
        // Relies on the clicked button being the current pool-list node while this handler runs.
        WorldTreeDifficultyBtnView node = UIPoolListNode.s_current as WorldTreeDifficultyBtnView;
        int id = node.Data.ID;
        this.mDifficulty = id;
        // Same stage id, so the mLastStageId check keeps the clicked difficulty instead of
        // resetting it.
        SetInfo(mStageId, mPassedDifficulty);
    }

    /// <summary>
    /// Used without a panel. The page must be open, and when config exists for the stage at that
    /// difficulty, the stage must also be unlocked with its level limit met. Without config, only
    /// the page check counts.
    /// </summary>
    public static bool CanEnter(int stageId, int difficulty = 1)
    {
        var p = GameInfo.PageRightDic.GetElement("WorldTreePage");
        bool result = BasicHelper.IsOpen(p);

        var dataNode = StaticDatar.G.m_wtree_dic.ContainsKey(difficulty * 10000 + stageId) ? StaticDatar.G.m_wtree_dic[difficulty * 10000 + stageId] : null;
        if (dataNode != null)
        {
            return stageId <= WorldTreeHelper.CurStageId && dataNode.lv_limit <= GameInfo.UserInfo.Level && result;
        }
        else
        {
            return result;
        }
    }

    void OnChallenge()
    {
        // The start request is sent only from the callback, after attributes are synced.
        Single<GameInfo>.Instance.SyncAttInfo(delegate()
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", mStageId.ToString());
            arg.AddParam("level", WorldTreeHelper.CurDifficulty.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORLD_TREE_START, arg, ChallengeResponse);
        });
    }

    void ChallengeResponse(uint id, object msg)
    {
        var respond = msg as NetMsg;
        FightState fightState = Single<FightState>.Instance;
        // The fight is fully set up before Play: scene and map from the stage config, no star
        // list, and only the player's own hero on the left.
        fightState.Scene = mStageInfo.scene;
        fightState.Map = mStageInfo.map;
        fightState.starList = null;
        fightState.LeftHeroList = new List<R3HeroInfo>();
        fightState.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
        WorldTreeHelper.CurFightStageId = mStageId;
        Single<UIHandler>.Instance.HidePage(typeof(WorldTreePage).Name);
        FightCenter.GetSingle().Play(FightType.WORLD_TREE, 0f);
        // User data from the reply is synced after the fight has started.
        GameInfo.SyncUserDataAndGetResult(respond.cache, false, false, true);
    }

    void OnInfo()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", mStageId.ToString());
        arg.AddParam("level", WorldTreeHelper.CurDifficulty.ToString());
        // The first-kill record is asked for by stage, difficulty and the player's occupation.
        arg.AddParam("zhiye", ((int)GameInfo.UserInfo.Occupation).ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORLD_TREE_FIRSTKILL, arg, GuidelineResponse);
    }

    void GuidelineResponse(uint id, object msg)
    {
        CheckinMsg data = msg as CheckinMsg;
        // Without player data in the reply nothing opens.
        if (data.data != null)
        {
            UserData uData = new UserData();
            uData.CopyFrom(data.data);
            // The info page is filled in the callback, once the page has been shown.
            Single<UIHandler>.Instance.ShowPage("CharacterInfoPage", (GameObject go) =>
            {
                var page = go.GetComponent<CharacterInfoPage>();
                page.SetInfo(uData);
            });
        }
    }

    GameObject mAvatarObj;
    void SetModel(int modelId)
    {
        var dNode = StaticDatar.G.m_model_dic.GetElement(modelId);
        // A model id of 0 hides the boss anchor and returns before the previous avatar is touched.
        mMonsterPos.gameObject.SetActive(dNode.id > 0);
        if (dNode.id == 0) return;

        // Returns the previous avatar to the bank before a new one is loaded.
        if (mAvatarObj != null) ReleaseMonster();

        mAvatarObj = AvatarBank.GetSingle().GetMonsetrModel(modelId, "UI", false, true, false);
        mAvatarObj.transform.parent = mMonsterPos;
        mAvatarObj.transform.localPosition = Vector3.zero;
        var euler = mMonsterPos.transform.localRotation.eulerAngles;
        // Keeps the anchor's x and z rotation and takes its y angle from the model config.
        mMonsterPos.transform.localRotation = Quaternion.Euler(euler.x, (float)dNode.wtree_rotation, euler.z);
        mAvatarObj.transform.localRotation = Quaternion.identity;
        mAvatarObj.transform.localScale = Vector3.one * dNode.wtree_offset;

        // Gray when viewing any difficulty other than the highest selectable, at difficulty 0, or
        // when the top difficulty is selectable and already passed. Selectable 3, passed 3,
        // viewing 3 is gray; selectable 2, passed 1, viewing 2 is not.
        bool isGray = mDifficulty != mSelectableDifficulty || mDifficulty == 0 || (mSelectableDifficulty == mMaxDifficulty && mPassedDifficulty == mDifficulty);
        var modelAnim = mAvatarObj.GetComponent<Animation>();
        modelAnim.enabled = true;
        modelAnim.CrossFade(mModelAnimName);
        modelAnim[mModelAnimName].time = 0;

        // The speed is set a moment after the cross-fade starts; a gray model gets speed 0 and
        // stays on the first Idle frame.
        Single<TimerMgr>.Instance.Wait(0.01f, () =>
        {
            modelAnim[mModelAnimName].speed = isGray ? 0 : 1;
        });
        if (isGray)
        {
            var au = mAvatarObj.GetComponent<AvatarUnit>();
            au.ChangeMat("GrayMat", "_MainTex");
        }
    }

    private string mModelAnimName = "Idle";

    void ReleaseMonster()
    {
        AvatarBank.GetSingle().ReleaseGo(mAvatarObj);
        mAvatarObj = null;
    }

    /// <summary>
    /// The avatar is released each time the panel is disabled.
    /// </summary>
    void OnDisable()
    {
        ReleaseMonster();
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<WorldTreeRecord>("WorldTreeRecordUpdate", SyncRecord);
    }

    /// <summary>
    /// Shows the first-kill player and date only when the record is for the stage and difficulty on
    /// screen; a null or mismatched record hides both blocks.
    /// </summary>
    void SyncRecord(WorldTreeRecord record)
    {
        if (record != null)
        {
            if (record.StageId != mStageId || record.Difficulty != mDifficulty)
            {
                mCharacterInfoObj.SetActive(false);
                mKillTimeObj.SetActive(false);
            }
            else
            {
                mCharacterInfoObj.SetActive(true);
                mKillTimeObj.SetActive(true);
                mPlayerInfo.SetInfo(record.Name, record.Occupation, record.Level, record.VIP, -1, record.FrameId);
                mClubLabel.text = record.ClubName;
                DateTime t = Single<ServerTime>.Instance.ConvertFromTimestamp(record.Timestamp);
                // Only the year, month and day of the kill time are shown.
                mKillTimeLabel.text = string.Format(Localization.Get("DayFormat"), t.Year, t.Month, t.Day);
            }
        }
        else
        {
            mCharacterInfoObj.SetActive(false);
            mKillTimeObj.SetActive(false);
        }
    }
}
