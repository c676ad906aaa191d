/*
 * Builds the treasure cave screen with two fixed cave panels, plus the difficulty badge used for
 * stages. TreasureCavePage.RefreshView sets the background, turns event rows 1 and 2 into
 * CaveModeModel objects through GetAdvEventModel, and hands them to two CaveModeView panels. Each
 * panel shows name, texture, level limit, open period, remaining entries and rewards. Each panel
 * routes its enter button through the limit flags from AdvEventHelper.CheckEventAvalible.
 * DifficultyUnitView is a separate unit that shows one of six difficulty sprites with its glow.
 */
using GameCore;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Display data for one cave panel; LevelLimit is empty when the level requirement is met, and
/// WeekTimePerid already carries an NGUI color tag.
/// </summary>
public class CaveModeModel
{
    public int EventId;
    public string Name;
    public string ModeTexture;
    public string LevelLimit;
    public string WeekTimePerid;
    public Color TextureColor;
    public List<ItemModel> RewardList = new List<ItemModel>();
}

public class CaveModeView : UIPoolListNode
{
    [UIComponent("TitleLabel")]
    private UILabel mTitleLabel;
    [UIComponent("PlayModeTexture")]
    private UITexture mPlayModeTexture;
    [UIComponent("LevelLimit")]
    private GameObject mLevelLimitObj;
    [UIComponent("LevelLimitLabel")]
    private UILabel mLevelLimitLabel;
    [UIComponent("OpenDayLabel")]
    private UILabel mOpenDayLabel;
    [UIComponent("RewardPoolList")]
    private UIPoolList mRewardPoolList;
    [UIComponent("ScaleItemUnit")]
    private GameObject mScaleItemUnitObject;
    [UIComponent("TimesLeft")]
    private GameObject mTimesLeftObj;
    [UIComponent("TimesLeftLabel")]
    private UILabel mTimeLeftLabel;
    [UIComponent("EnterButton")]
    private BtnView mEnterButton;
    [UIComponent("InvalidHint")]
    private GameObject mInvalidHintObj;
    [UIComponent("Root")]
    private UIGrid mGrid;

    private BtnModel mEnterButtonModel = new BtnModel();

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // The reward template gets a ScaleItemView, is made non-operable and is set to drag the
        // reward scroll view, then it is hidden.
        ScaleItemView itemView = mScaleItemUnitObject.AddComponent<ScaleItemView>();
        itemView.ItemUnit.CanOperate = false;
        UIDragScrollView dragScrollView = itemView.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
        dragScrollView.scrollView = mRewardPoolList.GetComponent<UIScrollView>();
        mScaleItemUnitObject.SetActive(false);

        mEnterButtonModel.LabelMsg = Localization.Get("TreasureCaveEnter");
        mEnterButtonModel.EventHandler = new EventDelegate(OnShowStages);        
    }

    public CaveModeModel Data { get { return m_data as CaveModeModel; } }

    public override void Refresh()
    {
        mTitleLabel.text = Data.Name;
        Single<ResourceLoad.TextureHandler>.Instance.LoadBg(Data.ModeTexture,
           (texture) =>
           {
               mPlayModeTexture.mainTexture = texture;
           });
        mPlayModeTexture.color = Data.TextureColor;
        // The level-limit row shows only when GetAdvEventModel left a required level in
        // LevelLimit.
        mLevelLimitObj.SetActive(!string.IsNullOrEmpty(Data.LevelLimit));
        mLevelLimitLabel.text = Data.LevelLimit;
        mOpenDayLabel.text = Data.WeekTimePerid;

        AdvEventLimit advEventLimit = AdvEventHelper.CheckEventAvalible(Data.EventId);
        // Only the expire bit matters here: an expired event shows the invalid hint, deactivates
        // the enter button and hides the remaining count, while level or count limits keep the
        // button active.
        bool hasExpire = ((int)advEventLimit & (int)AdvEventLimit.ExpireLimit) > 0;

        mInvalidHintObj.SetActive(hasExpire);
        mEnterButtonModel.IsActived = !hasExpire;
        mEnterButton.Initialize(mEnterButtonModel);

        mTimesLeftObj.SetActive(!hasExpire);

        var eventInfo = StaticDatar.G.m_event_dic[Data.EventId];
        // Used entries come from the user record keyed by the event id as a string, and are 0 when
        // absent. With BaoZang 5 and 2 used, the label reads "3 [FEFE85]/ 5", and the NGUI tag
        // colors the max part.
        int count = GameInfo.UserInfo.record.events.ContainsKey(Data.EventId.ToString()) ? GameInfo.UserInfo.record.events[Data.EventId.ToString()] : 0;
        int maxCount = VipHelper.CurVipInfo.BaoZang;
        mTimeLeftLabel.text = string.Format("{0} [FEFE85]/ {1}", maxCount - count, maxCount);

        mRewardPoolList.Initialize(Data.RewardList, UIPoolList.E_ScrollOption.ResetToZero);

        // With three or fewer rewards, the grid is repositioned and the scroll view's drag amount
        // is set to 0, 0, so the rewards sit at the start.
        if (Data.RewardList.Count <= 3)
        {
            mGrid.Reposition();
            mRewardPoolList.gameObject.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
        }
    }

    private void OnShowStages()
    {
        AdvEventLimit advEventLimit = AdvEventHelper.CheckEventAvalible(Data.EventId);
        // With no limit, the stage page opens with the event id after '&'.
        if (advEventLimit == AdvEventLimit.None)
        {
            Single<UIHandler>.Instance.ShowPage("TreasureCaveStagesPage&" + Data.EventId.ToString());
        }
        else
        {
            JDevent eventData = StaticDatar.G.m_event_dic.GetElement(Data.EventId);
            // Limits are checked in this order, so when several bits are set only the first
            // message shows. A count limit still opens the stage page, and a value with none of
            // these three bits does nothing.
            if ((advEventLimit & AdvEventLimit.LevelLimit) > 0)
            {
                Single<UIHandler>.Instance.ShowPopView(string.Format(Localization.Get("TreasureCaveLimit1"), eventData.ulv.ToString()));
            }
            else if ((advEventLimit & AdvEventLimit.ExpireLimit) > 0)
            {
                Single<UIHandler>.Instance.ShowPopView(Localization.Get("TreasureCavePeriod" + Data.EventId.ToString()));
            }
            else if ((advEventLimit & AdvEventLimit.CountLimit) > 0)
            {
                Single<UIHandler>.Instance.ShowPage("TreasureCaveStagesPage&" + Data.EventId.ToString());
            }            
        }
    }
}

public class DifficultyUnitView : MonoBehaviour, IUnit
{
    [UIComponent("DifficultyColorSprite")]
    private UISprite mDifficultyColorSprite;
    [UIComponent("DifficultySprite1")]
    private UISprite mDifficultySprite1;
    [UIComponent("DifficultySprite2")]
    private UISprite mDifficultySprite2;
    [UIComponent("DifficultySprite3")]
    private UISprite mDifficultySprite3;
    [UIComponent("DifficultySprite4")]
    private UISprite mDifficultySprite4;
    [UIComponent("DifficultySprite5")]
    private UISprite mDifficultySprite5;
    [UIComponent("DifficultySprite6")]
    private UISprite mDifficultySprite6;
    [UIComponent("UI_DifficultyUnit_glow-D1")]
    private GameObject mEffectObj1;
    [UIComponent("UI_DifficultyUnit_glow-D2")]
    private GameObject mEffectObj2;
    [UIComponent("UI_DifficultyUnit_glow-D3")]
    private GameObject mEffectObj3;
    [UIComponent("UI_DifficultyUnit_glow-D4")]
    private GameObject mEffectObj4;
    [UIComponent("UI_DifficultyUnit_glow-D5")]
    private GameObject mEffectObj5;
    [UIComponent("UI_DifficultyUnit_glow-D6")]
    private GameObject mEffectObj6;

    private bool mInit;
    private List<UISprite> mDifficultySprites = new List<UISprite>();
    private List<GameObject> mEffects = new List<GameObject>();
    /// <summary>
    /// Tint for the visible sprite while the stage is locked.
    /// </summary>
    private Color mIconGrayColor = new Color(0 / 255f, 47f / 255f, 255f / 255f);

    public void Awake()
    {
        // The mInit guard lets SetDifficulty call this first, and repeated calls do not add the
        // sprites and effects again.
        if (!mInit)
        {
            UIComponentAttribute.InitComponents(gameObject, this);
            mDifficultySprites.Add(mDifficultySprite1);
            mDifficultySprites.Add(mDifficultySprite2);
            mDifficultySprites.Add(mDifficultySprite3);
            mDifficultySprites.Add(mDifficultySprite4);
            mDifficultySprites.Add(mDifficultySprite5);
            mDifficultySprites.Add(mDifficultySprite6);

            mEffects.Add(mEffectObj1);
            mEffects.Add(mEffectObj2);
            mEffects.Add(mEffectObj3);
            mEffects.Add(mEffectObj4);
            mEffects.Add(mEffectObj5);
            mEffects.Add(mEffectObj6);

            mInit = true;
        }
    }

    public void SetDifficulty(int difficulty, bool isLocked)
    {
        Awake();

        Color color = isLocked ? mIconGrayColor : Color.white;
        // Difficulties up to 5 take the background color from the dictionary entry; anything above
        // 5 is red.
        Color colorBg = difficulty <= 5 ? SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", difficulty)
                                        : Color.red;

        // Out-of-range values clamp to the ends: difficulty 8 gives index 5, the sixth sprite, and
        // 0 or less gives index 0. Only that sprite stays active. Its glow shows when unlocked,
        // and the other glows keep their earlier state.
        int index = Mathf.Clamp(difficulty - 1, 0, mDifficultySprites.Count - 1);

        for (int i = 0; i < mDifficultySprites.Count; i++)
        {
            mDifficultySprites[i].gameObject.SetActive(i == index);
        }
        mEffects[index].SetActive(!isLocked);
        mDifficultySprites[index].color = color;

        mDifficultyColorSprite.color = colorBg;
    }

    public void SetDepth(int _depth)
    {
        // Adds the offset to each active UIWidget under this unit, since GetComponentsInChildren
        // skips inactive ones by default; repeated calls add up.
        var widgets = this.transform.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].depth += _depth;
        }
    }
}

public class TreasureCavePage : View
{
    [UIComponent("ElementCave")]
    private GameObject mElementCaveObj;
    private CaveModeView mElementCave;
    [UIComponent("GoblinCave")]
    private GameObject mGoblinCaveObj;
    private CaveModeView mGoblinCave;
    [UIComponent("GuideBtn")]
    private GameObject mGuideBtnObj;

    private Color mTextureGrayColor = new Color(0 / 255f, 145f / 255f, 255f / 255f);

    private GameObject mSceneObj;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mElementCave = mElementCaveObj.AddComponent<CaveModeView>();
        mGoblinCave = mGoblinCaveObj.AddComponent<CaveModeView>();

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;

        // Adds the top bar for this page and creates the menubar under its transform.
        Single<UIHandler>.Instance.AddControl(typeof(TreasureCavePage).ToString(), "TopBar", 4, null);
        Menubar menubar = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components) as Menubar;

    }

    public override void RefreshView()
    {
        LoadScene();

        // The page always shows event rows 1 and 2, in the element panel and the goblin panel.
        var model1 = GetAdvEventModel(StaticDatar.G.m_event_dic.GetElement(1));
        var model2 = GetAdvEventModel(StaticDatar.G.m_event_dic.GetElement(2));

        mElementCave.Initialize(model1);
        mGoblinCave.Initialize(model2);

        AdvEventHelper.GetAdvEventRecord();
    }

    private CaveModeModel GetAdvEventModel(JDevent evevntInfo)
    {
        var result = new CaveModeModel();
        int eventId = evevntInfo.id;
        result.EventId = eventId;
        result.Name = evevntInfo.name;
        result.ModeTexture = Localization.Get("TreasureCaveTexture" + eventId.ToString());
        // Empty when CheckLevel passes, otherwise the required level; CaveModeView uses this to
        // show or hide its level row.
        result.LevelLimit = AdvEventHelper.CheckLevel(eventId) ? string.Empty : evevntInfo.ulv.ToString();
        AdvEventLimit advEventLimit = AdvEventHelper.CheckEventAvalible(eventId);

        // The open period turns red when the expire bit is set and is white otherwise; the texture
        // stays white only when no limit applies at all.
        string color = (int)(advEventLimit & AdvEventLimit.ExpireLimit) > 0 ? "[FF0000]" : "[FFFFFF]";
        result.WeekTimePerid = color + Localization.Get("TreasureCavePeriod" + eventId.ToString());
        result.TextureColor = advEventLimit == AdvEventLimit.None ? Color.white : mTextureGrayColor;

        // First throws InvalidOperationException if no drop entry has a type equal to the event
        // id.
        JDeventOgre drops = StaticDatar.G.m_eventOgre_list.First(info => info.type == eventId);
        List<ItemGroupInfo> dropItems = drops.item;
        List<ItemModel> rewardModels = new List<ItemModel>();
        rewardModels = BasicHelper.UnfoldItemModelList(dropItems, true);
        // Clears every count text, so the reward cells show items without amounts.
        for (int i = 0; i < rewardModels.Count; i++)
        {
            rewardModels[i].CountMsg = string.Empty;
        }
        result.RewardList = rewardModels;

        return result;
    }

    private void LoadScene()
    {
        // Leaves the main city state, sets the cave background and puts the camera at the origin
        // with its animation cleared; OnDisable hides the background again.
        World.GetSingle().SetMainCity(false);
        MonoSingle<BGSetting>.Instance.SetBG("bzdx_bg", false, true);
        MainCamera.GetSingle().ClearCameraAnim();
        MainCamera.GetSingle().transform.position = Vector3.zero;
    }

    private void BackToMainPage()
    {
        Single<UIHandler>.Instance.ShowPage("MainPage");
    }

    void OnDisable()
    {
        MonoSingle<BGSetting>.Instance.HideBG();
    }
	private void OnGuide(GameObject go)
	{

		GuidePage.ShowGuide (29);
	
	}
}
