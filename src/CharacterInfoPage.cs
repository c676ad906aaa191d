/*
 * Top-level page that shows another player's profile in tabs and manages the add and remove friend
 * buttons. RefreshView requests the profile from the server using the uid in the page argument,
 * unless mUserInfo is already set. Once it is set, by SetInfo or by AttrResponse, RefreshView
 * caches it in GameInfo.UserInfoMap, initializes every sub-view with it and restores the current
 * tab. Tab clicks go through OnTabSelect, which selects the tab and shows the matching panel.
 * CloseView clears mUserInfo, so the next open fetches again unless SetInfo is called first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using GameCore;
using NetworkFrame;



public class CharacterInfoPage : View
{
    #region ui

    public GameObject mFriendBtn;
    public GameObject rmFriendBtn;

    [UIComponent("Tabs")]
    private UINodeList mTabList;
    private SelectableContainer Selector;
    [UIComponent("InfoTab")]
    private GameObject mInfoTabObj;
    [UIComponent("BaseInfo")]
    private GameObject mBaseInfoObj;
    private CharBaseInfoView mBaseInfo;
    [UIComponent("EquipInfo")]
    private GameObject mEquipInfoObj;
    private CharEquipInfoView mEquipInfo;
    [UIComponent("TalentInfo")]
    private GameObject mTalentInfoObj;
    private CharTalentInfoView mTalentInfo;
    [UIComponent("SkillInfo")]
    private GameObject mSkillInfoObj;
    private CharSkillInfoView mSkillInfo;
    [UIComponent("GemInfo")]
    private GameObject mGemInfoObj;
    private CharGemInfoView mGemInfo;
    [UIComponent("TopLvInfo")]
    private GameObject mTopLvInfoObj;
    private CharTopLvInfoView mTopLvInfo;
    [UIComponent("AttrInfo")]
    private GameObject mAttributeInfoObj;

    [UIComponent("RuneInfo")]
    private GameObject mRuneInfoObj;

    private CharRuneInfoView mRuneInfo;
    [UIComponent("Offset")]
    private GameObject mOffset;
    private CharAttrInfoView mAttrInfo;

    #endregion

    /// <summary>
    /// Profile being shown; null means it still has to be fetched.
    /// </summary>
    private UserData mUserInfo;
    /// <summary>
    /// Tab id to restore on the next RefreshView; OnDisable resets it to 0.
    /// </summary>
    private int mCurTab;

    #region 数据源

    /// <summary>
    /// Panels indexed by tab id: SwitchInfoView shows the entry whose position equals the id, so
    /// this order must match the CharacterInfoPageWithButtonTap values. mBaseInfoObj is not in the
    /// list, so tab switches never hide it.
    /// </summary>
    private List<GameObject> mInfoObjList = new List<GameObject>();

    /// <summary>
    /// Tab order and ids; only BASE starts selected.
    /// </summary>
    private List<TabModel> mTabModelList = new List<TabModel>()
    {
        new TabModel()
        {
            ID = (int)CharacterInfoPageWithButtonTap.BASE,
            TabName = Localization.Get("CharacterInfoCharacter"),
            IsSelected = true
        },
         new TabModel()
        {
            ID = (int)CharacterInfoPageWithButtonTap.ATTRBUTE,
            TabName = Localization.Get("CharacterInfoAttribute"),
            IsSelected = false
        },
        new TabModel()
        {
            ID = (int)CharacterInfoPageWithButtonTap.TALENT,
            TabName = Localization.Get("CharacterInfoTalent"),
            IsSelected = false
        },
        new TabModel()
        {
            ID = (int)CharacterInfoPageWithButtonTap.SKILL,
            TabName = Localization.Get("CharacterInfoSkill"),
            IsSelected = false
        },
        new TabModel()
        {
            ID = (int)CharacterInfoPageWithButtonTap.GEM,
            TabName = Localization.Get("CharacterInfoGem"),
            IsSelected = false
        },
        new TabModel()
        {
            ID = (int)CharacterInfoPageWithButtonTap.RUNE,
            TabName = Localization.Get("CharacterInfoRune"),
            IsSelected = false
        }
    };
    #endregion

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    #region 生命周期

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        Selector = mTabList.gameObject.GetComponent<SelectableContainer>();
        // The list's Awake is invoked directly before Initialize. Selector then shares the same
        // model list and reports clicks to OnTabSelect.
        mTabList.Awake();
        mTabList.Initialize(mTabModelList);
        Selector.SelecableList = mTabModelList;
        Selector.SelectCallback = OnTabSelect;

        mInfoObjList.Add(mEquipInfoObj);
        mInfoObjList.Add(mTalentInfoObj);
        mInfoObjList.Add(mSkillInfoObj);
        mInfoObjList.Add(mGemInfoObj);
        mInfoObjList.Add(mTopLvInfoObj);
        mInfoObjList.Add(mAttributeInfoObj);
        mInfoObjList.Add(mRuneInfoObj);

        mBaseInfo = mBaseInfoObj.AddComponent<CharBaseInfoView>();
        mEquipInfo = mEquipInfoObj.AddComponent<CharEquipInfoView>();
        mTalentInfo = mTalentInfoObj.AddComponent<CharTalentInfoView>();
        mSkillInfo = mSkillInfoObj.AddComponent<CharSkillInfoView>();
        mGemInfo = mGemInfoObj.AddComponent<CharGemInfoView>();
        mTopLvInfo = mTopLvInfoObj.AddComponent<CharTopLvInfoView>();
        mAttrInfo = mAttributeInfoObj.AddComponent<CharAttrInfoView>();
        mRuneInfo = mRuneInfoObj.AddComponent<CharRuneInfoView>();

        EventDelegate.Set(mFriendBtn.GetComponent<UIButton>().onClick, AddFriend);
        EventDelegate.Set(rmFriendBtn.GetComponent<UIButton>().onClick, RemoveFriend);
    }


    #region 好友

    public void AddFriend()
    {
        // Adding refreshes only the buttons, while removing reruns the whole RefreshView.
        Single<GameInfo>.Instance.AddFriend(mUserInfo.UID, RefreshBtnState);
    }

    public void RemoveFriend()
    {
        Single<GameInfo>.Instance.RemoveFriend(mUserInfo.UID, RefreshView);
    }

    #endregion


    public override void RefreshView()
    {
        base.RefreshView();
        // Content stays hidden until a profile is available.
        mOffset.SetActive(false);

        //是个人详细信息
        if (mUserInfo == null)
        {
            // The page argument is split on '&' and its first part is taken as the uid. The
            // response arrives in AttrResponse, which calls RefreshView again with mUserInfo set.
            string[] pageArg = Single<UIHandler>.Instance.GetPageInfo("CharacterInfoPage").arg.Split('&');
            string uid = string.Empty;
            if (pageArg.Length > 0)
            {
                uid = pageArg[0];
            }

            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("uid",uid);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_ATTR, arg, AttrResponse);
        }
        else
        {
            // Insert-then-assign stores the latest profile under its UID without a duplicate-key
            // exception.
            if (!GameInfo.UserInfoMap.ContainsKey(mUserInfo.UID))
            {
                GameInfo.UserInfoMap.Add(mUserInfo.UID,null);
            }

            GameInfo.UserInfoMap[mUserInfo.UID] = mUserInfo;
            
            mOffset.SetActive(true);
            mBaseInfo.Initialize(mUserInfo);
            mEquipInfo.Initialize(mUserInfo);
            mTalentInfo.Initialize(mUserInfo);
            mSkillInfo.Initialize(mUserInfo);
            mGemInfo.ResetAndInitialize(mUserInfo);
            mTopLvInfo.Initialize(mUserInfo);
            mAttrInfo.Initialize(mUserInfo);
            mRuneInfo.Initialize(mUserInfo);

            // Restores the tab shown before this refresh, for example after removing a friend.
            Selector.Select(mCurTab);
            SwitchInfoView(mCurTab);
            RefreshBtnState();
        }
    }

    void OnDisable()
    {
        // The next time the page opens, it starts on the first tab.
        mCurTab = 0;
    }

    private void RefreshBtnState()
    {
        // Friends see Remove; players with a pending application, or the viewer themself, see
        // neither; everyone else sees Add.
        if (Single<FriendData>.Instance.FriendList.Contains(mUserInfo.UID))
        {
            mFriendBtn.SetActive(false);
            rmFriendBtn.SetActive(true);
        }
        else if (Single<FriendData>.Instance.HasApplyList.Contains(mUserInfo.UID) || GameInfo.UserInfo.UID == mUserInfo.UID)
        {
            mFriendBtn.SetActive(false);
            rmFriendBtn.SetActive(false);
        }
        else
        {
            mFriendBtn.SetActive(true);
            rmFriendBtn.SetActive(false);
        }
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// Every listed tab id selects and shows its panel. The gem tab also scrolls its attribute list
    /// to the top, and the rune tab recomputes its summary. mCurTab takes the id even when it
    /// matched no case.
    /// </summary>
    private void OnTabSelect(object tabData)
    {
        SelectableModel tabModel = tabData as SelectableModel;
        int tab = tabModel.ID;

        switch (tab)
        {
            case (int)CharacterInfoPageWithButtonTap.BASE:
            case (int)CharacterInfoPageWithButtonTap.TALENT:
            case (int)CharacterInfoPageWithButtonTap.SKILL:
            case (int)CharacterInfoPageWithButtonTap.GEM:
            case (int)CharacterInfoPageWithButtonTap.TOP:
            case (int)CharacterInfoPageWithButtonTap.ATTRBUTE:
            case (int)CharacterInfoPageWithButtonTap.RUNE:
                Selector.Select(tab);
                SwitchInfoView(tab);
                if (tab == (int)CharacterInfoPageWithButtonTap.GEM)
                {
                    mGemInfo.AttributesPoolList.CachedScrollView.ResetPosition();
                }
                else if (tab == (int)CharacterInfoPageWithButtonTap.RUNE)
                {
                    mRuneInfo.Refresh();
                }
                break;
            default:
                break;
        }

        mCurTab = tab;

        // The click sound plays only when a SoundMgr exists.
        if (SoundMgr.GetSingle() != null)
        {
            SoundMgr.GetSingle().play_se("ui_button");
        }
    }

    private void SwitchInfoView(int tabId)
    {
        for (int i = 0; i < mInfoObjList.Count; ++i)
        {
            mInfoObjList[i].SetActive(i == tabId);
        }
    }

    /// <summary>
    /// Takes the first UserDataMsg of the AttrQueryMsg, copies it into a new UserData and updates
    /// FriendData's row for it before rendering.
    /// </summary>
    private void AttrResponse(uint id,object msg)
    {
        UserDataMsg userDataMsg = (msg as AttrQueryMsg).data[0];

        mUserInfo = new UserData();
        mUserInfo.CopyFrom(userDataMsg);
        Single<FriendData>.Instance.UpdateRowData(mUserInfo);
        RefreshView();
    }

    #endregion

    /// <summary>
    /// Call this before RefreshView to show the given profile without a server request.
    /// </summary>
    public void SetInfo(UserData userData)
    {
        mUserInfo = userData;
    }

    public override void CloseView()
    {
        base.CloseView();

        // Clearing mUserInfo makes the next RefreshView fetch again; the equip view releases its
        // model.
        mUserInfo = null;
        mEquipInfo.ReleaseModel();
    }
}
