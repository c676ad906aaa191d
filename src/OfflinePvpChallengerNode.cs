/*
 * Displays one offline PvP opponent in a pooled list. Refresh fills the rank, power, name and
 * level labels and places a 3D avatar, built from the opponent's equipment, at one of three preset
 * slots chosen by AvatarIndex. The challenge button checks remaining attempts, purchasable
 * attempts and VIP level. When a fight is allowed, it chains two requests: first the opponent's
 * attributes, then the fight, whose response fills the shared FightState with both heroes and
 * starts it. The avatar goes back to the avatar bank when the node is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;

public class OfflinePvpChallengerNode : UIPoolListNode
{
    /// <summary>
    /// Index into both mAvatarPos and mAvatarYRotation, which hold three entries each, so it must
    /// be 0, 1 or 2.
    /// </summary>
    public int AvatarIndex = 0;

    [UIComponent("Rank")]
    private CenterizedWidgetContainer mRankCenterizer;

    [UIComponent("Line")]
    private CenterizedWidgetContainer mFightValueCenterizer;

    [UIComponent("Name")]
    private CenterizedWidgetContainer mNameCenterizer;

    [UIComponent("RankLabel")]
    private UILabel mRankLabel;

    [UIComponent("FightValueLabel")]
    private UILabel mFightValueLabel;

    [UIComponent("NameLabel")]
    private UILabel mNameLabel;

    [UIComponent("LvLabel")]
    private UILabel mLvLabel;

    [UIComponent("CharacterPos")]
    private Transform mCharacterPos;

    [UIComponent("ChallengeButton")]
    private BtnView mChallengeButton;

    [UIComponent("GetInfoBtn")]
    private UIButton mGetInfoBtn;

    private GameObject mAvatarUnit;

    private BtnModel mChallengeButtonModel = new BtnModel();

    /// <summary>
    /// World positions of the three avatar slots, paired by index with the yaw angles in degrees
    /// below.
    /// </summary>
    private List<Vector3> mAvatarPos = new List<Vector3>
    {
        new Vector3(12.9f, 0, 1.7f),
        new Vector3(12.42f, 0, 0.05f),
        new Vector3(12.9f, 0, -1.4f),
    };

    private List<float> mAvatarYRotation = new List<float>
    {
        -121, -93.04f, -75.57f,
    };

    private float mAvatarScale = 0.7f;

    /// <summary>
    /// Filled by AttrResponse and read by ChallengeResponse. The fight request is only sent once it
    /// has been set.
    /// </summary>
    private NetworkFrame.AttrQueryMsg mOpponentDataList;

    private static StringCallBack alt;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        mChallengeButtonModel.LabelMsg = Localization.Get("OfflinePvpChallenge");
        mChallengeButtonModel.EventHandler = new EventDelegate(OnChallenge);

        // Initialized once here and again on every Refresh, after its active flag has been
        // updated.
        mChallengeButton.Initialize(mChallengeButtonModel);

        EventDelegate.Set(mGetInfoBtn.onClick, delegate
        {
            // The page name and the opponent's uid are joined with '&' into one page argument.
            // Data is read at click time, so it names whichever opponent the node holds then.
            Single<UIHandler>.Instance.ShowPage(string.Format("CharacterInfoPage&{0}", Data.uid));
        });
    }

    public ChallengerInfo Data
    {
        get { return m_data as ChallengerInfo; }
    }

    public override void Refresh()
    {
        base.Refresh();

        // sort is zero-based, so the rank shown is one higher, for example sort 0 shows 1.
        mRankLabel.text = (Data.sort + 1).ToString();
        // Each centerizer is repositioned right after its label's text changes, so the layout
        // follows the new text width.
        mRankCenterizer.Reposition();
        mFightValueLabel.text = Data.ap.ToString();
        mFightValueCenterizer.Reposition();
        mNameLabel.text = Data.name;
        mLvLabel.text = Data.lv.ToString();
        mNameCenterizer.Reposition();

        // Collects only ids of equipped items; empty slots and slots without item data are
        // skipped.
        List<int> seal = new List<int>();

        for (int i = 0; i < Data.EPos.Count; i++)
        {
            EquipData equipData = Data.EPos[i];
            if (equipData != null && equipData.Data != null)
            {
                seal.Add(equipData.Data.id);
            }
        }
        var equips = Data.EPos;
        var wing = Data.wing;
        mAvatarUnit = AvatarBank.GetSingle().GetAvatarModelByEquip(Data.zhiye, seal, EquipHelper.EquipBuffLevel(equips), true, wing, "Sprite");

        Animation mAnimation = mAvatarUnit.GetComponent<Animation>();
        if (mAnimation != null)
        {
            mAnimation.Play("Safe_Idle");
        }
        // The agent is switched off so that the fixed slot position, scale and yaw set next stay
        // in place.
        mAvatarUnit.GetComponent<NavMeshAgent>().enabled = false;
        mAvatarUnit.transform.position = mAvatarPos[AvatarIndex];
        mAvatarUnit.transform.localScale = Vector3.one * mAvatarScale;
        mAvatarUnit.transform.rotation = Quaternion.AngleAxis(mAvatarYRotation[AvatarIndex], Vector3.up);

        // The button is active only once the cooldown end time has passed.
        mChallengeButtonModel.IsActived = OfflinePvpController.Instance.CanChallenge;
        mChallengeButton.Initialize(mChallengeButtonModel);
    }

    private void OnChallenge()
    {
        // No attempts left today. Either offer to buy more, or, when no purchases remain, point
        // the player toward a higher VIP level.
        if (OfflinePvpController.Instance.CurChallengeTime == 0)
        {
            if (OfflinePvpController.Instance.LeftBuyTimes <= 0)
            {
                if (!VipHelper.ReachTopVipLevel)
                {
                    int vipLv = 0;
                    // Finds the first VIP entry, in list order, whose ladder value exceeds the
                    // current one. For example, current 5 against 3, 5, 8 picks the entry with 8.
                    // vipLv stays 0 when none is larger.
                    int nextVipExContribution = VipHelper.CurVipInfo.ladder;
                    for (int i = 0; i < StaticDatar.G.m_vip_list.Count; i++)
                    {
                        if (StaticDatar.G.m_vip_list[i].ladder > nextVipExContribution)
                        {
                            vipLv = StaticDatar.G.m_vip_list[i].id;
                            break;
                        }
                    }

                    if (vipLv > 0)
                    {
                        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty,
                                                              Localization.Format("OfflinePvpClearCdVIP", vipLv), (string msg) =>
                                                              {
                                                                  if (msg == "confirm")
                                                                      Single<UIHandler>.Instance.ShowPage("ChargePage");
                                                              }, string.Empty);
                    }
                    else
                    {
                        // No larger VIP entry was found, so the resource check is run for the next
                        // VIP level instead.
                        GameCore.GameInfo.CheckResource(CostResourceType.VIP, GameCore.GameInfo.UserInfo.Vip + 1);
                    }
                }
                else
                {
                    Single<UIHandler>.Instance.ShowPopView(Localization.Get("ChallangeTimesReachTop"));
                }
            }
            else
            {
                Single<UIHandler>.Instance.ShowPage("BuyOfflinePvpChallengePage", (GameObject go) =>
                {
                    BuyOfflinePvpChallengePage scr = go.GetComponent<BuyOfflinePvpChallengePage>();
                    // On the buying path, confirming on the buy page runs Challenge directly.
                    scr.ConfirmCallback = Challenge;
                });
            }
        }
        else
        {
            // Attempts remain, so attribute info is synced first and Challenge runs in its
            // callback.
            Single<GameInfo>.Instance.SyncAttInfo(() =>
            {
                Challenge();
            });
        }
    }

    private void Challenge()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("uid", Data.uid);
        // First of two chained requests: the opponent's attributes, whose response sends the fight
        // request.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_ATTR, arg, AttrResponse);
    }

    private void AttrResponse(uint id, object msg)
    {
        mOpponentDataList = msg as AttrQueryMsg;

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("userid", Data.uid);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_FIGHT, arg, ChallengeResponse);
    }

    private void ChallengeResponse(uint id, object msg)
    {
		NetworkFrame.NetMsg report = msg as NetworkFrame.NetMsg;
		
		//日夜场判断
		if (System.DateTime.Now.Hour >= 18 || System.DateTime.Now.Hour < 6)
		{
			// Hours 18 to 23 and 0 to 5 pick the night scene, for example 23:00 and 05:00 use
			// "PVP_JJC_n" while 12:00 uses "PVP_JJC".
			Single<FightState>.Instance.Scene = "PVP_JJC_n";
		}
		else
		{
			Single<FightState>.Instance.Scene = "PVP_JJC";
		}
		
        // The targeted opponent's sort is recorded in the shared ladder state before the fight
        // starts.
        OfflinePvpController.Instance.LastState.targetSort = Data.sort;
        Single<FightState>.Instance.Map = StaticDatar.G.m_ladderBase_dic["MapName"].val;
        Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
                // Only the first entry of the attribute reply is used as the opponent.
                UserDataMsg userData = mOpponentDataList.data[0];
                UserData data = new UserData();
                data.CopyFrom(userData);
                Single<FightState>.Instance.RightHeroList = new List<R3HeroInfo>();

                // The opponent's class data is looked up by occupation and, with the reply's
                // attributes, builds the enemy hero.
                JDNClass nClassInfo = StaticDatar.G.m_NClass_dic[(int)data.Occupation];
                R3HeroInfo rightheroInfo = new R3HeroInfo(data.UID, nClassInfo, userData.attr);
                rightheroInfo.name = data.Name;
                rightheroInfo.level = data.Level;
                rightheroInfo.m_type = SpriteType.ENEMY;
                if (data.skin != null && data.skin.Count > 0)
                {
                    // The first skin entry, when there is one, becomes the head frame.
                    rightheroInfo.head_frame =  data.skin[0];
                }
                rightheroInfo.skill_list.AddRange(SkillHelper.GetFightSkillInfoList(data));

                for (int i = 0; i < userData.EPos.Count; i++)
                {
                    EquipData equipData = userData.EPos[i];
                    if (equipData != null && equipData.Data != null)
                    {
                        rightheroInfo.equip_list.Add(equipData.Data.id);
                    }
                }
    rightheroInfo.wing = userData.wing;
                // Same equipment filter and buff-level calculation as the avatar in Refresh, here
                // applied to the opponent's reply data.
                rightheroInfo.jx = EquipHelper.EquipBuffLevel(userData.EPos);
                Single<FightState>.Instance.RightHeroList.Add(rightheroInfo);
                // The fight starts with the filled FightState, and the report's cache is then
                // passed to the user-data sync.
                FightCenter.GetSingle().Play(FightType.OFFLINE_PVP);
        GameInfo.SyncUserDataAndGetResult(report.cache, false, false);
    }

    void OnDisable()
    {
        if (mAvatarUnit != null)
        {
            // Released whenever the node is disabled, and Refresh obtains a new avatar each time.
            AvatarBank.GetSingle().ReleaseGo(mAvatarUnit.gameObject);
        }
    }
}
