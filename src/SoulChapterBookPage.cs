/*
 * Drives the soul book screen, which shows either an index of all chapters or a single chapter's
 * monster page. The page argument, read as "chapterId&monsterId", selects the mode. RefreshView
 * parses it: a chapter id of 0 builds the index (overall progress, summed bonuses, chapter list),
 * and any other id runs SyncChapter. SyncChapter picks a monster and writes it back into the
 * argument. Navigation handlers rewrite that argument and call RefreshView again. OnFill sends a
 * collection request whose reply either refreshes the page or plays the finish sequence, and
 * listeners registered in Awake let that sequence and other views trigger refreshes, model
 * animation, sounds and list positioning.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using ResourceLoad;
using NetworkFrame;
using System.Linq;

/// <summary>
/// Every UIComponent-tagged field stays null until Awake calls UIComponentAttribute.InitComponents,
/// so the code that uses them depends on Awake having run.
/// </summary>
public class SoulChapterBookPage : View
{
    [UIComponent("ChapterNameLabel")]
    private UILabel mChapterNameLabel = null;
    [UIComponent("MonsterPoolList")]
    private UIPoolList mMonsterPoolList = null;
    [UIComponent("MonsterItemView")]
    private GameObject mMonsterItemViewObj = null;
    [UIComponent("ExtraPoolList")]
    private UIPoolList mExtraPoolList = null;
    [UIComponent("Attribute")]
    private GameObject mAttributeObj = null;
    [UIComponent("ExtraAttrLabel")]
    private UILabel mExtraAttrLabel = null;
    [UIComponent("MonsterNameLabel")]
    private UILabel mMonsterNameLabel = null;
    [UIComponent("MonsterPos")]
    private Transform mMonsterPosCollider = null;
    [UIComponent("Rotation")]
    private Transform mMonsterPos = null;
    [UIComponent("Chapter/Offset/RightPage/Progress", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mProgressBarObj = null;
    /// <summary>
    /// Added to mProgressBarObj in Awake and re-initialised from the single reused
    /// mPogressNodeModel on every SyncChapter.
    /// </summary>
    private AttrProgressNode mProgressNode = null;
    private AttrProgressModel mPogressNodeModel = new AttrProgressModel();
    [UIComponent("Effect")]
    private GameObject mEffectObj = null;
    /// <summary>
    /// Shows the selected monster's attribute row. It is initialised from a fresh
    /// EquipEffectNodeModel in each SyncChapter.
    /// </summary>
    private EquipEffectNode mEffect = null;
    [UIComponent("Got")]
    private GameObject mGotObj = null;
    [UIComponent("Operation")]
    private GameObject mOperationObj = null;
    [UIComponent("OperationButton")]
    private BtnView mOperationButton = null;
    /// <summary>
    /// Created in Awake. SetBack rebinds its back action depending on whether a chapter or the
    /// index is shown.
    /// </summary>
    private Menubar mMenuBar = null;
    /// <summary>
    /// Label and OnFill handler are set once in Awake. Only IsActived is recomputed per
    /// SyncChapter.
    /// </summary>
    private BtnModel mOperationButtonModel = new BtnModel();
    [UIComponent("Notification")]
    private GameObject mNotificationObj = null;
    [UIComponent("NotifyCountLabel")]
    private UILabel mNotifyCountLabel = null;
    [UIComponent("LeftSprite")]
    private UIButton mLeftBtn = null;
    [UIComponent("RightSprite")]
    private UIButton mRightBtn = null;
    [UIComponent("FinishSequence")]
    private UIAnimController mFinishSequence = null;
    [UIComponent("Chapter/Offset/RightPage/UI_SoulChapterBookPage_Final", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mFinishEffect = null;
    bool mAllFinished = false;
    [UIComponent("Index")]
    private GameObject mIndexObj = null;
    [UIComponent("Chapter")]
    private GameObject mChapterObj = null;
    [UIComponent("ProgressBar")]
    private UIProgressBar mTotalProgressBar = null;
    [UIComponent("TotalProgressLabel")]
    private UILabel mTotalProgressLabel = null;
    [UIComponent("EmptyHintLabel")]
    private GameObject mEmptyHintLabelObj = null;
    [UIComponent("TotalAttrPoolList")]
    private UIPoolList mTotalAttrPoolList = null;
    [UIComponent("AttributeNode")]
    private GameObject mAttributeNodeObj = null;
    [UIComponent("ChapterPoolList")]
    private UIPoolList mChapterPoolList = null;
    [UIComponent("ChapterItemUnit")]
    private GameObject mChapterItemUnitObj = null;
    /// <summary>
    /// Ids of chapters, in static-data order, that have at least one monster. OnPrevious and OnNext
    /// step through it, and the arrow buttons use it.
    /// </summary>
    private List<int> mChapterIdList = new List<int>();
    [UIComponent("ChapterFadeOut")]
    private UIAnimController mChapterFadeOutAnim = null;
    [UIComponent("MonsterFadeOut")]
    private UIAnimController mMonsterFadeOut = null;
    [UIComponent("ResetAnim")]
    private UIAnimController mResetAnim = null;
    [UIComponent("SourceBgSprite")]
    private GameObject mSourceObj = null;
    [UIComponent("BgTexture")]
    private UITexture mBG = null;

    // state
    bool mSyncModel = true;
    /// <summary>
    /// A chapter id of 0 means the index view. mLastChapterId holds the previous value so
    /// RefreshView and SyncChapter can tell a chapter change from a refresh of the same chapter.
    /// </summary>
    int mLastChapterId = 1; int mChapterId = 1;
    /// <summary>
    /// A monster id of 0, or any id not in the static soul table, makes SyncChapter choose the
    /// monster itself.
    /// </summary>
    int mLastMonsterId = 0; int mMonsterId = 0;
    bool mMonsterGot = false;
    bool mReachTop = false;
    /// <summary>
    /// The monster shown on the chapter page. It is a new empty JDsoul when the chapter has no
    /// monsters.
    /// </summary>
    JDsoul mMonsterInfo = null;
    int mLv = 0; int mLastLv = 0;
    /// <summary>
    /// Instance obtained from AvatarBank. It is released before a new model replaces it and when
    /// the page is disabled.
    /// </summary>
    GameObject mAvatarObj = null;
    /// <summary>
    /// Accumulated yaw in degrees, applied around the up axis by OnDrag.
    /// </summary>
    float mRotation = 0f;
    /// <summary>
    /// Replaced by the clip length whenever SetModel finds the clip. OnSyncSoul copies it into the
    /// finish sequence.
    /// </summary>
    float mAttackAnimLength = 0.5f;
    /// <summary>
    /// The clip SetModel plays. SyncWithModelAttack sets it to "Attack", and navigation handlers
    /// and MonsterIdle set it back to "Idle".
    /// </summary>
    string mModelAnimName = "Idle";
    /// <summary>
    /// Degrees of rotation per unit of horizontal drag.
    /// </summary>
    public float RotationSpeed = 1f;

    void Awake()
    {
        // Must run first: every AddComponent and listener call below dereferences fields this
        // fills.
        UIComponentAttribute.InitComponents(gameObject, this);

        // Each object gets its view or node component, and item views get their click handler,
        // before the object is hidden. The hidden object keeps those bindings.
        mAttributeNodeObj.AddComponent<EffectNode>();
        mAttributeNodeObj.SetActive(false);

        var chapterItemView = mChapterItemUnitObj.AddComponent<SoulBookMonsterItemView>();
        EventDelegate.Set(chapterItemView.m_onClick, OnChapterClick);
        mChapterItemUnitObj.SetActive(false);

        var monsterItemView = mMonsterItemViewObj.AddComponent<SoulBookMonsterItemView>();
        EventDelegate.Set(monsterItemView.m_onClick, SwitchMonster);
        mMonsterItemViewObj.SetActive(false);

        mAttributeObj.AddComponent<EquipEffectNode>();
        mAttributeObj.SetActive(false);

        mOperationButtonModel.LabelMsg = Localization.Get("SoulAddSoul");
        mOperationButtonModel.EventHandler = new EventDelegate(OnFill);

        mEffect = mEffectObj.AddComponent<EquipEffectNode>(); ;
        // The menubar is created as a child of this page. Its back action is set later by SetBack.
        mMenuBar = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components).GetComponent<Menubar>();
        mProgressNode = mProgressBarObj.AddComponent<AttrProgressNode>();

        // Dragging over the monster area rotates the model (see OnDrag).
        UIEventListener.Get(mMonsterPosCollider.gameObject).onDrag = OnDrag;

        EventDelegate.Set(mSourceObj.GetComponent<UIButton>().onClick, OnSource);

        // 1. get all chapterId list
        var soulChapterList = StaticDatar.G.m_soulSet_list;
        // Chapters without any monster are skipped, which is the same test SoulChapterItemFilter
        // applies to the index list.
        foreach (var soulChapterInfo in soulChapterList)
        {
            int chapterId = soulChapterInfo.id;
            List<JDsoul> monsterList = StaticDatar.G.m_soul_list.FindAll((JDsoul monster) => { return monster.stage == chapterId; });
            if (monsterList.Count > 0)
            {
                mChapterIdList.Add(soulChapterInfo.id);
            }
        }

        // 2. set listener
        EventDelegate.Set(mLeftBtn.onClick, OnPrevious);
        EventDelegate.Set(mRightBtn.onClick, OnNext);

        // All nine listeners stay registered while the page is disabled and are removed only in
        // OnDestroy. That is why AttrEnd checks the page's visibility itself.
        Single<EventManager>.Instance.AddListener("SoulChapterSyncWithoutModel", SyncWithoutModel);
        Single<EventManager>.Instance.AddListener("SoulChapterSyncAttack", SyncWithModelAttack);
        Single<EventManager>.Instance.AddListener("SoulFull", AttrBarfull);
        Single<EventManager>.Instance.AddListener("AttrProgressEnd", AttrEnd);
        Single<EventManager>.Instance.AddListener("SoulChapterIdle", MonsterIdle);
        Single<EventManager>.Instance.AddListener("NextNotification", NextNotification);
        Single<EventManager>.Instance.AddListener("MonsterListPosSet", MonsterListPosSet);
        Single<EventManager>.Instance.AddListener("ChapterListPosSet", ChapterListPosSet);
        Single<EventManager>.Instance.AddListener("ImmediatelyAttrProgressEnd", SameProcess);
    }

    /// <summary>
    /// Fight value recorded when the index is shown and when a fill is sent. SameProcess compares
    /// against it to decide whether to show a change.
    /// </summary>
    int mLastFightValue;
    public override void RefreshView()
    {
        base.RefreshView();
        // 1. get chapter id
        // 1.1 record
        // may be is reset
        string[] arg = Single<UIHandler>.Instance.GetPageInfo("SoulChapterBookPage").arg.Split('&');
        // Parsing the argument: "".Split('&') yields one empty string, and a failed int.TryParse
        // writes 0. So an empty argument sets mChapterId to 0 and opens the index. Example:
        // "3&1024" gives chapter 3, monster 1024, while "3" leaves mMonsterId at 0.
        mLastChapterId = mChapterId;
        mMonsterId = 0;
        if (arg.Length > 0)
        {
            int.TryParse(arg[0], out mChapterId);
        }
        if (arg.Length > 1)
        {
            int.TryParse(arg[1], out mMonsterId);
        }

        // Any non-zero chapter id shows the chapter page. The index is built only for 0.
        if (mChapterId != 0)
        {
            SyncChapter();

            // In this branch mChapterId is non-zero, so the fade plays only when the previous view
            // was the index (mLastChapterId == 0).
            if(mChapterId != mLastChapterId)
            {
                if(mLastChapterId == 0 || mChapterId == 0)
                {
                    mChapterFadeOutAnim.Play();
                }
            }
            SetBack(true);
        }
        else
        {
            // Index mode: back leaves the page instead of returning to the index.
            SetBack(false);
            // Sync SoulBook Page
            // 1. total data preper
            {
                // A monster counts as collected here when its owned count reaches num. The chapter
                // page's finish count uses max instead.
                List<JDsoul> totalMonsterList = StaticDatar.G.m_soul_list;
                int getCount = 0; int monsterCount = totalMonsterList.Count;
                foreach (JDsoul monster in totalMonsterList)
                {
                    string id = monster.id.ToString();
                    if (GameInfo.UserInfo.soul.GetDataElement(id) >= monster.num)
                    {
                        getCount++;

                    }
                }
                // 2. sync progress bar
                mTotalProgressBar.value = (float)getCount / (float)monsterCount;
                // Example: 3 of 8 collected gives a bar value of 0.375 and a label of "37%",
                // because the percentage is floored.
                mTotalProgressLabel.text = Mathf.FloorToInt((float)getCount / (float)monsterCount * 100).ToString() + "%";
            }
            // Fills mTotalEffectModelList, which the next two lines need to be current.
            CalculateTotalEffect();

            mEmptyHintLabelObj.SetActive(mTotalEffectModelList.Count == 0);
            mTotalAttrPoolList.Initialize(mTotalEffectModelList, UIPoolList.E_ScrollOption.ResetToZero);
            // Chapters whose filter returns true, those with no monsters, are the ones Awake also
            // leaves out of mChapterIdList.
            StaticDatar.G.m_soulSet_list.ConvertToList(ref mSoulChapterItemModelList, SoulChapterItemConvertor, SoulChapterItemFilter);
            mChapterPoolList.Initialize(mSoulChapterItemModelList, UIPoolList.E_ScrollOption.ResetToZero);

            // Here mChapterId is 0, so the monster fade plays only when coming from a chapter
            // page. The initial mLastChapterId of 1 makes it play on the first index refresh too.
            if (mChapterId != mLastChapterId)
            {
                if (mLastChapterId == 0 || mChapterId == 0)
                {
                    mMonsterFadeOut.Play();
                }
            }

            World.GetSingle().SetMainCity(false);
            mLastMonsterId = mMonsterId;
            mLastFightValue = GameInfo.UserInfo.FightValue;

            // The background is loaded only for the index view. OnDisable unloads the same path.
            Single<ResourceHandler>.Instance.LoadRes<Texture2D>("Texture/UITexture/bg/Soulbg", (Object res) =>
            {
                mBG.mainTexture = res as Texture;
            }, true, true);
        }
    }

    /// <summary>
    /// Builds the chapter page for mChapterId and, as a side effect, settles
    /// mMonsterId/mMonsterInfo and stores them back into the page argument.
    /// </summary>
    void SyncChapter()
    { // Sync SoulChapterBookPage
        // 1. chapter data
        JDsoulSet chapterInfo = StaticDatar.G.m_soulSet_dic.GetElement(mChapterId);
        // All monsters whose stage equals this chapter, in static-list order.
        List<JDsoul> monsterList = StaticDatar.G.m_soul_list.FindAll((JDsoul monster) => { return monster.stage == mChapterId; });

        // 2. get the top monter data
        // this happen when from chapter list switch to monster page
        // if we are at the last monster level of a chapter we need focus on max value
        if(StaticDatar.G.m_soul_dic.ContainsKey(mMonsterId))
        {
            // An explicit, known monster id from the argument wins over automatic selection.
            mMonsterInfo = StaticDatar.G.m_soul_dic[mMonsterId];
        }
        else
        {
            // The progress node's remembered value is cleared whenever the monster is chosen
            // automatically.
            mProgressNode.ClearLastValue();
            // get soul data
            mMonsterInfo = null;
            if (monsterList.Count > 0)
            {
                // Prefers the first monster in the chapter that SoulBookHelper.CanFullFill
                // accepts, falling back to the first monster.
                for (int i = 0; i < monsterList.Count; i++)
                {
                    JDsoul monsterInfo = monsterList[i];
                    string key = monsterInfo.id.ToString();

                    if(SoulBookHelper.CanFullFill(monsterInfo))
                    {
                        mMonsterInfo = monsterInfo;
                        break;
                    }
                }
                mMonsterInfo = mMonsterInfo == null ? monsterList[0] : mMonsterInfo;
            }
            else
            {
                // An empty chapter still gets a non-null mMonsterInfo, so the code below can read
                // its fields.
                mMonsterInfo = new JDsoul();
            }
        }
        // Writing the chosen id back means a later RefreshView, for example after a fill, keeps
        // the same monster instead of selecting again.
        mMonsterId = mMonsterInfo.id;
        PageInfo page = Single<UIHandler>.Instance.GetPageInfo("SoulChapterBookPage");
        page.arg = string.Format("{0}&{1}", mChapterId, mMonsterInfo.id); 

        // 3. get finish count
        int getCount = 0; int monsterCount = monsterList.Count;
        foreach (JDsoul monster in monsterList)
        {
            string id = monster.id.ToString();
            if (GameInfo.UserInfo.soul.GetDataElement(id) >= monster.max)
            {
                getCount++;
            }
        }
        mAllFinished = getCount >= monsterCount;
        // 4. sync chapter page
        {
            // Header
            mChapterNameLabel.text = string.Format("{0} {1}", chapterInfo.chapterName, chapterInfo.name);
            // Monster List
            monsterList.ConvertToList(ref mMonsterHeadModelList, MonsterHeadModelConvertor);
            // The list keeps its scroll position when refreshing the same chapter and resets to
            // the top when the chapter changed.
            mMonsterPoolList.Initialize(mMonsterHeadModelList, mLastChapterId == mChapterId ? UIPoolList.E_ScrollOption.DontResetPosition : UIPoolList.E_ScrollOption.ResetToZero);

            // Extra Effect
            SoulBookHelper.EffectOrigTargetValue(chapterInfo).ConvertToList(ref mEffectModelList, EffectNodeConvertor, EffectNodeFilter);
            // The chapter bonus label gets a level suffix only when SoulBookHelper.EffectInfo
            // returns an entry for the chapter.
            mExtraPoolList.Initialize(mEffectModelList, UIPoolList.E_ScrollOption.ResetToZero);
            mExtraAttrLabel.text = Localization.Get("SoulBookExtraAttr") + (SoulBookHelper.EffectInfo(chapterInfo) != null ? string.Format(" ({0})", Localization.Format("SoulBookLevel", SoulBookHelper.EffectInfo(chapterInfo).lv)) : string.Empty);

            // Monster Attribute
            int have = GameInfo.UserInfo.soul.GetDataElement(mMonsterInfo.id.ToString()) - (SoulBookHelper.EffectInfo(mMonsterInfo) != null ? SoulBookHelper.EffectInfo(mMonsterInfo).num : 0);
            // Both counts are measured from the current level's threshold (EffectInfo.num, or 0
            // with no level yet). Example: owning 5 with a threshold of 3 and a next target of 8
            // gives have 2 and targ 5, shown as 2/5.
            int targ = SoulBookHelper.PresentInfo(mMonsterInfo).num - (SoulBookHelper.EffectInfo(mMonsterInfo) != null ? SoulBookHelper.EffectInfo(mMonsterInfo).num : 0);
            // monster name
            mMonsterNameLabel.text = mMonsterInfo.name;
            mLv = SoulBookHelper.PresentInfo(mMonsterInfo).lv;
            // progerss bar
            mPogressNodeModel.AttrName = Localization.Get("SoulStoneHead") + "Lv." + SoulBookHelper.PresentInfo(mMonsterInfo).lv.ToString();
            // When have equals targ the bar is set to 1/1, so equal values show as full and a 0/0
            // case does not reach the bar.
            mPogressNodeModel.Max = targ != have ? targ : 1;
            mPogressNodeModel.Value = targ != have ? have : 1;
            mPogressNodeModel.ProgressBarColor = Utility.GetColorFrom255(141, 223, 98, 255);
            mProgressNode.Initialize(mPogressNodeModel);
            mProgressNode.AttrLabel.color = Color.white;
            // Got Panel
            int itemCount = GameInfo.UserInfo.soul.GetDataElement(mMonsterInfo.id.ToString());
            int maxLimit = mMonsterInfo.max;
            // mReachTop means the monster's max count is reached. mMonsterGot means its num is
            // reached. SetModel, OnDrag and AttrEnd read these flags.
            mReachTop = itemCount >= mMonsterInfo.max;
            mMonsterGot = itemCount >= mMonsterInfo.num;
            // attribute
            EquipEffectNodeModel effectNodeModel = new EquipEffectNodeModel();
            // The shown value is the current level's first attribute. Without a level yet it is
            // the next level's first attribute, and the difference to the next level is computed
            // only when a current level exists.
            AttrEffect origAttr = SoulBookHelper.EffectInfo(mMonsterInfo) != null ? SoulBookHelper.EffectInfo(mMonsterInfo).attr[0] : SoulBookHelper.PresentInfo(mMonsterInfo).attr[0];
            AttrEffect diffMaxAttr = SoulBookHelper.EffectInfo(mMonsterInfo) != null ? BasicHelper.DiffEffects(SoulBookHelper.PresentInfo(mMonsterInfo).attr, SoulBookHelper.EffectInfo(mMonsterInfo).attr)[0] : null;
            effectNodeModel.EffecetId = origAttr.id;
            effectNodeModel.Effect = BasicHelper.AttrName(origAttr, GameInfo.UserInfo, false);
            // A colour tag is added only when the top is reached (green) or no level exists yet
            // (grey). A levelled but unfinished monster shows its plain current value with the
            // next-level difference as MaxValue.
            string extraHead = mReachTop ? "[00FF00]" : "[8D8D8D]";
            effectNodeModel.Value = mReachTop ? extraHead.ToString() + BasicHelper.EffectValue(origAttr, true) : (SoulBookHelper.EffectInfo(mMonsterInfo) != null ? BasicHelper.EffectValue(SoulBookHelper.EffectInfo(mMonsterInfo).attr[0], true) : extraHead.ToString() + BasicHelper.EffectValue(SoulBookHelper.PresentInfo(mMonsterInfo).attr[0], true));
            effectNodeModel.MaxHead = string.Empty;
            effectNodeModel.MaxValue = !mReachTop && diffMaxAttr != null ? BasicHelper.EffectValue(diffMaxAttr, true) : string.Empty;

            mEffect.Initialize(effectNodeModel);
            // operation
            int itemHaveCount = GameInfo.UserInfo.item.GetDataElement(mMonsterInfo.key.ToString());
            mGotObj.SetActive(GameInfo.UserInfo.soul.GetDataElement(mMonsterInfo.id.ToString()) >= mMonsterInfo.num);
            // Filling needs owned items and an unfinished monster. The badge count is what could
            // still be added: owning 7 items with 4 of a max of 6 collected shows 2.
            mOperationButtonModel.IsActived = !mReachTop && itemHaveCount > 0;
            mOperationButton.Initialize(mOperationButtonModel);
            // notification
            mNotificationObj.SetActive(itemHaveCount > 0 && !mReachTop);
            mNotifyCountLabel.text = Mathf.Min(itemHaveCount, maxLimit - itemCount).ToString();

            // source
            mSourceObj.SetActive(!mReachTop);

            #region model show
            // mSyncModel is cleared only by SyncWithoutModel, so a refresh from that event keeps
            // the current model and animation.
            if (mSyncModel)
            {
                SetModel(mMonsterInfo.model);
            }
            #endregion
            // switch
            mLeftBtn.gameObject.SetActive(mChapterIdList.IndexOf(mChapterId) != 0);
            // Each arrow is hidden at its end of mChapterIdList. These are the bounds OnPrevious
            // and OnNext step within.
            mRightBtn.gameObject.SetActive(mChapterIdList.IndexOf(mChapterId) != mChapterIdList.Count - 1);
        }
    }

    /// <summary>
    /// Replaces the displayed monster model. It greys out and freezes an uncollected monster, and
    /// plays the attack sound when a collected one is shown with the "Attack" clip.
    /// </summary>
    void SetModel(int modelId)
    {
        JDmodel model = StaticDatar.G.m_model_dic.GetElement(modelId);
        // A model id of 0 hides the model anchor and keeps the existing avatar.
        mMonsterPos.gameObject.SetActive(model.id > 0);
        if(model.id == 0)
        {
            return;
        }
        if (mAvatarObj != null)
        {
            ReleaseMonster();
        }

        {
            mAvatarObj = AvatarBank.GetSingle().GetMonsetrModel(modelId, "UI", false, true, false);
            mAvatarObj.transform.parent = mMonsterPos;
            mAvatarObj.transform.localPosition = Vector3.zero;
            mAvatarObj.transform.localRotation = Quaternion.identity;
            // Per-model soulbook_offset scales the avatar for this view.
            mAvatarObj.transform.localScale = Vector3.one * model.soulbook_offset;

            BoxCollider boc = mAvatarObj.GetComponent<BoxCollider>();
            if (boc != null)
            {
                // The model's own collider is turned off, leaving drags to the mMonsterPosCollider
                // area.
                boc.enabled = false;
            }
        }

        {
            Animation anim = mAvatarObj.GetComponent<Animation>();
            anim.enabled = true;
            if (anim.GetClip(mModelAnimName) != null)
            {
                anim.CrossFade(mModelAnimName);
                anim[mModelAnimName].time = 0;
                // Speed 0 holds an uncollected monster on the clip's first frame. Collected
                // monsters animate normally.
                anim[mModelAnimName].speed = mMonsterGot ? 1 : 0;
                // Recorded so OnSyncSoul can stretch the finish sequence's attack step to the real
                // clip length.
                mAttackAnimLength = anim[mModelAnimName].length;
            }
        }

        {
            if (!mMonsterGot)
            {
                AvatarUnit avatarUnit = mAvatarObj.GetComponent<AvatarUnit>();
                avatarUnit.ChangeMat("GrayMat", "_MainTex");
            }
            else if (mModelAnimName == "Attack")
            {
                SoundMgr.GetSingle().play_se(mMonsterInfo.sound, false, 0f, false);
            }
        }
    }

    List<SoulBookMonsterItemModel> mMonsterHeadModelList = new List<SoulBookMonsterItemModel>();
    /// <summary>
    /// Fills one monster entry of the chapter page list. Progress reads "level/max level" once the
    /// monster has a level, otherwise a "not got" text, and the entry is marked when it matches
    /// mMonsterId.
    /// </summary>
    void MonsterHeadModelConvertor(JDsoul data, SoulBookMonsterItemModel target)
    {
        string key = data.id.ToString(); string rankKey = data.key.ToString();

        target.Name = data.name;
        JDsoulAttrEffect effectInfo = SoulBookHelper.EffectInfo(data);
        target.Progress = effectInfo != null ? Localization.Get("SoulBookLvProgress", effectInfo.lv, SoulBookHelper.MaxLevel(data)) : Localization.Get("SoulBookDontGot");
        target.ID = data.id;
        target.IsSelected = data.id == mMonsterId;
        target.IsFinished = GameInfo.UserInfo.soul.GetDataElement(key) >= data.num;
        target.IsNotified = SoulBookHelper.CanFullFill(data);
    }

    List<SoulBookMonsterItemModel> mSoulChapterItemModelList = new List<SoulBookMonsterItemModel>();
    /// <summary>
    /// Fills one chapter entry of the index. Progress is "collected/total" counted against num, and
    /// the notify flag is set if any monster in the chapter passes CanFullFill.
    /// </summary>
    void SoulChapterItemConvertor(JDsoulSet data, SoulBookMonsterItemModel target)
    {
        int chapterId = data.id;
        List<JDsoul> monsterList = StaticDatar.G.m_soul_list.FindAll((JDsoul monster) => { return monster.stage == chapterId; });

        int getCount = 0; int monsterCount = monsterList.Count;
        bool notified = false;
        {
            foreach (JDsoul monster in monsterList)
            {
                string monsterId = monster.id.ToString(); string rankKey = monster.key.ToString();
                if (!notified && SoulBookHelper.CanFullFill(monster))
                {
                    notified = true;
                }
                if (GameInfo.UserInfo.soul.GetDataElement(monsterId) >= monster.num)
                {
                    getCount++;
                }
            }
        }

        target.ID = chapterId;
        // IsFinished is always false for chapters. IsSelected carries the "every monster
        // collected" state instead.
        target.IsFinished = false;
        target.IsNotified = notified;
        target.Name = string.Format("{0} {1}", data.chapterName, data.name);
        target.IsSelected = getCount == monsterCount;
        target.Progress = string.Format("{0}/{1}", getCount, monsterCount);
    }

    /// <summary>
    /// Returns true only for chapters with no monsters.
    /// </summary>
    bool SoulChapterItemFilter(JDsoulSet data)
    {
        int chapterId = data.id;
        List<JDsoul> monsterList = StaticDatar.G.m_soul_list.FindAll((JDsoul monster) => { return monster.stage == chapterId; });
        return monsterList.Count == 0;
    }

    List<EquipEffectNodeModel> mEffectModelList = new List<EquipEffectNodeModel>();
    /// <summary>
    /// Each data item is a pair: [0] the current value and [1] the maximum, either of which may be
    /// null. The shown attribute is [0] when present, else [1].
    /// </summary>
    void EffectNodeConvertor(List<AttrEffect> data, EquipEffectNodeModel target)
    {
        AttrEffect attr = data[0] != null ? data[0] : data[1];
        // // 1 present only 2 max only
        bool origOnly = data[0] == null; bool maxOnly = data[1] == null;
        target.EffecetId = attr.id;
        target.Effect = BasicHelper.AttrName(attr, GameInfo.UserInfo, false);
        // With only one side present the value gets a colour tag, green when the maximum is
        // missing and grey when the current one is. With both present the value is plain and the
        // maximum goes to MaxValue.
        string maxHead = data[1] == null ? "[00FF00]" : "[8D8D8D]";
        target.Value = (origOnly || maxOnly ? maxHead : string.Empty) + BasicHelper.EffectValue(attr, true);
        target.MaxHead = string.Empty;
        target.MaxValue = origOnly || maxOnly ? string.Empty : BasicHelper.EffectValue(data[1], true);
    }

    /// <summary>
    /// Returns true for pairs with no entries or whose first non-null entry has a value of 0.
    /// </summary>
    bool EffectNodeFilter(List<AttrEffect> data)
    {
        if (data[0] == null && data[1] == null)
        {
            return true;
        }
        else if (data[0] != null)
        {
            return data[0].val == 0;
        }
        else if (data[1] != null)
        {
            return data[1].val == 0;
        }
        return false;
    }

    /// <summary>
    /// Handles a click on a monster in the chapter list. The clicked node is read from
    /// UIPoolListNode.s_current, and clicking the already shown monster does nothing.
    /// </summary>
    void SwitchMonster()
    {
        var monsterItemView = UIPoolListNode.s_current as SoulBookMonsterItemView;
        var monsterItemModel = monsterItemView.Data;
        if (mMonsterId == monsterItemModel.ID)
        {
            return;
        }

        PageInfo page = Single<UIHandler>.Instance.GetPageInfo("SoulChapterBookPage");
        // Keeps the chapter and sets the explicit monster id, so SyncChapter shows exactly this
        // monster.
        page.arg = string.Format("{0}&{1}", mChapterId, monsterItemModel.ID);

        mSyncModel = true;
        mModelAnimName = "Idle";
        mFinishEffect.SetActive(false);
        // The remembered progress value is cleared before RefreshView re-initialises the bar for
        // the other monster.
        mProgressNode.ClearLastValue();
        RefreshView();
        SoundMgr.GetSingle().play_se("ui_book", false, 0f, false);
    }
    // previous chapter
    void OnPrevious()
    {
        // Only the chapter id is written, so mMonsterId becomes 0 and SyncChapter picks the
        // monster for the new chapter.
        int index = mChapterIdList.IndexOf(mChapterId);
        int chapter = mChapterIdList[index - 1];
        PageInfo page = Single<UIHandler>.Instance.GetPageInfo("SoulChapterBookPage");
        page.arg = chapter.ToString();
        mSyncModel = true;
        mModelAnimName = "Idle";
        mFinishEffect.SetActive(false);
        mProgressNode.ClearLastValue();
        RefreshView();
        SoundMgr.GetSingle().play_se("ui_book", false, 0f, false);
    }


    void OnNext()
    {
        int index = mChapterIdList.IndexOf(mChapterId);
        // The right arrow is hidden on the last chapter, which keeps index + 1 within the list
        // during normal use.
        int chapter = mChapterIdList[index + 1];
        PageInfo page = Single<UIHandler>.Instance.GetPageInfo("SoulChapterBookPage");
        page.arg = chapter.ToString();
        mSyncModel = true;
        mModelAnimName = "Idle";
        mFinishEffect.SetActive(false);
        mProgressNode.ClearLastValue();
        RefreshView();
        SoundMgr.GetSingle().play_se("ui_book", false, 0f, false);
    }


    /// <summary>
    /// Requests to use the monster's items toward its next level. The amount sent is the smaller of
    /// owned items and the remaining count. Example: 10 items, target 8, already 5, sends 3.
    /// </summary>
    void OnFill()
    {
        var monsterInfo = StaticDatar.G.m_soul_dic[mMonsterId];
        var monsterId = monsterInfo.id.ToString(); var rankKey = monsterInfo.key.ToString();
        // 1. get all item count monster already count targ add count
        int curCount = GameInfo.UserInfo.soul.GetDataElement(mMonsterInfo.id.ToString());
        int maxCount = SoulBookHelper.PresentInfo(mMonsterInfo).num;
        int itemCount = GameInfo.UserInfo.item.GetDataElement(rankKey);
        int useCount = Mathf.Min(itemCount, maxCount - curCount);
        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", (string)GameInfo.Cookie);
        args.AddParam("id", monsterInfo.id.ToString());
        args.AddParam("num", useCount.ToString());
        // The reply arrives in OnSyncSoul. The fight value is recorded now so SameProcess can
        // later detect a change.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SOUL_COLLECTION, args, OnSyncSoul);
        mLastFightValue = GameInfo.UserInfo.FightValue;
    }

    /// <summary>
    /// Applies the server's collection result. It adds the returned amount to the soul count,
    /// merges the cached user data, and then either refreshes or runs the finish sequence.
    /// </summary>
    void OnSyncSoul(uint id, object msg)
    {
        IntMsg param = msg as IntMsg;
        JDsoul reward = StaticDatar.G.m_soul_dic[mMonsterId];
        string monsterId = reward.id.ToString();
        GameInfo.UserInfo.soul.AddElement(monsterId, param.data);
        GameInfo.SyncUserDataAndGetResult(param.cache, false, false, true);
        // content refresh is effective
        int nowMax = GameInfo.UserInfo.soul.GetDataElement(monsterId);
        int shouldMax = reward.num;
        // Still below num means the monster is not yet collected, so a plain refresh with model
        // rebuild is enough.
        if (nowMax < shouldMax)
        {
            // sync data
            mSyncModel = true;
            RefreshView();
        }
        else
        {
            // In each anim track, the frame after the first "SoulChapterIdle" send-event frame
            // gets the attack clip's length, so the sequence waits for the attack before idling.
            for (int i = 0; i < mFinishSequence.m_animDatas.Count; i++)
            {
                UIAnimData animData = mFinishSequence.m_animDatas[i];
                for (int j = 0; j < animData.m_frames.Count; j++)
                {
                    UIAnimFrame animFrame = animData.m_frames[j];
                    if (animFrame.m_type == E_UIAnimType.SendEvent && animFrame.m_audioName == "SoulChapterIdle")
                    {
                        if (animData.m_frames.Count > j + 1)
                        {
                            UIAnimFrame animSetAttack = animData.m_frames[j + 1];
                            animSetAttack.m_duration = mAttackAnimLength;
                            break;
                        }
                    }
                }
            }
            mFinishSequence.Play();
        }
    }


    /// <summary>
    /// Rotates the model only after it is collected. Dragging 10 units right at speed 1 subtracts
    /// 10 degrees from mRotation.
    /// </summary>
    void OnDrag(GameObject go, Vector2 delta)
    {
        if (mMonsterGot)
        {
            mRotation = mRotation - delta.x * RotationSpeed;
            mAvatarObj.transform.localRotation = Quaternion.AngleAxis(mRotation, Vector3.up);
        }
    }

    void OnEnable()
    {
        mFinishEffect.SetActive(false);
    }

    /// <summary>
    /// Releases the model and the index background loaded in RefreshView.
    /// </summary>
    void OnDisable()
    {
        ReleaseMonster();
        Single<ResourceHandler>.Instance.UnLoadRes("Texture/UITexture/bg/Soulbg");
    }

    void ReleaseMonster()
    {
        AvatarBank.GetSingle().ReleaseGo(mAvatarObj);
    }

    /// <summary>
    /// Refreshes the page without rebuilding the model.
    /// </summary>
    void SyncWithoutModel()
    {
        mSyncModel = false;
        RefreshView();
    }

    /// <summary>
    /// Refreshes the page, rebuilds the model and plays the attack clip. SetModel also plays the
    /// monster sound for a collected monster.
    /// </summary>
    void SyncWithModelAttack()
    {
        mSyncModel = true;
        mModelAnimName = "Attack";
        RefreshView();
    }

    void AttrBarfull()
    {
        SoundMgr.GetSingle().play_se("ui_middlesuccess", false, 0, false);
    }

    /// <summary>
    /// Runs when the progress bar animation ends. It returns early if the page is missing or
    /// hidden, since the listener stays registered while the page is disabled.
    /// </summary>
    void AttrEnd()
    {
        if (Single<UIHandler>.Instance.GetPage("SoulChapterBookPage") == null
            || !Single<UIHandler>.Instance.GetPage("SoulChapterBookPage").activeInHierarchy)
        {
            return;
        }
        if (!mMonsterGot)
        {
            SoundMgr.GetSingle().play_se("ui_middlesuccess", false, 0, false);
        }
        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// Queues the idle clip after the current one, for example after the attack.
    /// </summary>
    void MonsterIdle()
    {
        Animation animation = mAvatarObj.GetComponent<Animation>();
        animation.enabled = true;
        mModelAnimName = "Idle";
        if (animation.GetClip(mModelAnimName) != null)
        {
            animation.CrossFadeQueued(mModelAnimName);
        }
    }

    /// <summary>
    /// Shows the fight value change only if it differs from the last recorded value, then records
    /// the new value so it is not shown twice.
    /// </summary>
    void SameProcess()
    {
        if (mLastFightValue != GameInfo.UserInfo.FightValue)
        {
            FightValueChangeControl.ShowFightValueChange();
            mLastFightValue = GameInfo.UserInfo.FightValue;
        }
    }

    /// <summary>
    /// Moves to a monster that can be filled. It stays put if the current one can; otherwise it
    /// searches this chapter first and then the rest of the static list, and does nothing if none
    /// qualifies.
    /// </summary>
    void NextNotification()
    { // find the first can finished monster
        if (SoulBookHelper.CanFullFill(mMonsterInfo))
        {
            return;
        }
        List<JDsoul> monsterList = StaticDatar.G.m_soul_list.FindAll((JDsoul monster) => { return monster.stage == mChapterId; });
        if (monsterList.Count > 0)
        {
            for (int i = 0; i < monsterList.Count; i++)
            {
                JDsoul monsterInfo = monsterList[i];
                string key = monsterInfo.id.ToString();

                if (SoulBookHelper.CanFullFill(monsterInfo))
                {
                    // Clearing the id lets SyncChapter's own search choose the first fillable
                    // monster in the chapter.
                    mMonsterId = 0;
                    SyncChapter();
                    return;
                }
            }
        }

        monsterList = StaticDatar.G.m_soul_list.FindAll((JDsoul monster) => { return monster.stage != mChapterId; });
        for (int i = 0; i < monsterList.Count; i++)
        {
            JDsoul monsterInfo = monsterList[i];
            string key = monsterInfo.id.ToString();

            if (SoulBookHelper.CanFullFill(monsterInfo))
            {
                // Switches chapter directly and rebuilds the chapter page, without going through
                // RefreshView or the page argument parsing.
                mChapterId = monsterInfo.stage;
                mMonsterId = 0;
                SyncChapter();
                return;
            }
        }

    }

    /// <summary>
    /// Removes the nine listeners registered in Awake.
    /// </summary>
    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("SoulChapterIdle", MonsterIdle);
        Single<EventManager>.Instance.RemoveListener("NextNotification", NextNotification);
        Single<EventManager>.Instance.RemoveListener("AttrProgressEnd", AttrEnd);
        Single<EventManager>.Instance.RemoveListener("SoulFull", AttrBarfull);
        Single<EventManager>.Instance.RemoveListener("SoulChapterSyncWithoutModel", SyncWithoutModel);
        Single<EventManager>.Instance.RemoveListener("SoulChapterSyncAttack", SyncWithModelAttack);
        Single<EventManager>.Instance.RemoveListener("MonsterListPosSet", MonsterListPosSet);
        Single<EventManager>.Instance.RemoveListener("ChapterListPosSet", ChapterListPosSet);
        Single<EventManager>.Instance.RemoveListener("ImmediatelyAttrProgressEnd", SameProcess);
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(21);
    }

    List<EffectNodeModel> mTotalEffectModelList = new List<EffectNodeModel>();
    /// <summary>
    /// Sums the player's bonuses. Each owned soul adds its level's attributes. Each chapter adds a
    /// bonus once at least num of its monsters have a level, at the lowest of their levels: levels
    /// [2,4,3] with num 3 give a chapter level of 2.
    /// </summary>
    void CalculateTotalEffect()
    { // sum all effect
        List<AttrEffect> effectList = new List<AttrEffect>();
        // calculate effect for all monster
        Dictionary<string, int> soulDic = GameInfo.UserInfo.soul;
        // chapter effect
        Dictionary<int, List<int>> soulLevelDic = new Dictionary<int, List<int>>();
        int maxLevel = StaticDatar.G.m_base_dic.ContainsKey("SoulMaxLevel") ? int.Parse(StaticDatar.G.m_base_dic["SoulMaxLevel"].val) : 10;
        foreach (string soulId in soulDic.Keys)
        {
            int id = int.Parse(soulId);
            // Owned ids without static data are skipped.
            JDsoul soulInfo = StaticDatar.G.m_soul_dic.ContainsKey(id) ? StaticDatar.G.m_soul_dic[id] : null;
            if (soulInfo == null) continue;
            // A soul whose count reaches no level adds nothing and does not count toward its
            // chapter.
            JDsoulAttrEffect userLevel = BasicHelper.SoulUserLevel(soulInfo, soulDic[soulId]);
            if (userLevel != null)
            { // record level for chapter
                int chapterId = soulInfo.stage;
                if (soulLevelDic.ContainsKey(chapterId))
                {
                    soulLevelDic[chapterId].Add(userLevel.lv);
                }
                else
                {
                    soulLevelDic.Add(chapterId, new List<int> { userLevel.lv });
                }

                effectList.AddRange(userLevel.attr);
            }
        }

        // effect for each chapter
        foreach (int chapterId in soulLevelDic.Keys)
        {
            JDsoulSet chapterInfo = StaticDatar.G.m_soulSet_dic.ContainsKey(chapterId) ? StaticDatar.G.m_soulSet_dic[chapterId] : null;
            if (chapterInfo == null || soulLevelDic[chapterId].Count < chapterInfo.num) continue;
            int chapterLevel = soulLevelDic[chapterId].Min();
            JDsoulAttrEffect chapterUserLevel = BasicHelper.SoulUserLevel(chapterInfo, chapterLevel);
            if (chapterUserLevel != null)
            {
                effectList.AddRange(chapterUserLevel.attr);
            }
        }

        // All collected entries are merged by BasicHelper.TotalEffects before conversion.
        effectList = BasicHelper.TotalEffects(effectList);
        effectList.ConvertToListWithIndex(ref mTotalEffectModelList, EffectModelConvertorColon, Filter);
        // Indices are renumbered from 1 in the final list order, overriding the index the
        // converter received.
        for (int i = 0; i < mTotalEffectModelList.Count; i++)
        {
            mTotalEffectModelList[i].Index = i + 1;
        }
    }

    void EffectModelConvertorColon(AttrEffect attrEffect, EffectNodeModel effectModel, int index)
    {
        effectModel.Index = index;
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = BasicHelper.AttrName(attrEffect, GameInfo.UserInfo, true);
        effectModel.Value = BasicHelper.EffectValue(attrEffect, true);
    }

    bool Filter(AttrEffect attrEffect, int index)
    {
        return attrEffect.val == 0;
    }

    /// <summary>
    /// Sends "!" or an empty string to the page's tab tag. A fillable monster is searched for only
    /// when UIHandler.IsPageCheckIn holds for this page, and the search stops at the first hit.
    /// </summary>
    public static void ShowNotification()
    {
        List<JDsoul> monsterList = StaticDatar.G.m_soul_list;
        int count = 0;
        if (Single<UIHandler>.Instance.IsPageCheckIn("SoulChapterBookPage"))
        {
            foreach (var monsterInfo in monsterList)
            {
                if (SoulBookHelper.CanFullFill(monsterInfo))
                {
                    count++;
                    break;
                }
            }
        }
        Single<EventManager>.Instance.SendEvent("TAG_SoulChapterBookPage", count > 0 ? "!" : string.Empty);
    }

    /// <summary>
    /// Returns whether any monster passes CanFullFill, without the page check that ShowNotification
    /// applies.
    /// </summary>
    public static bool GetNotification()
    {
        List<JDsoul> monsterList = StaticDatar.G.m_soul_list;
        int count = 0;
        {
            foreach (var monsterInfo in monsterList)
            {
                if (SoulBookHelper.CanFullFill(monsterInfo))
                {
                    count++;
                    break;
                }
            }
        }
        return count > 0;
    }

    void OnChapterClick()
    {
        var chapterItemView = UIPoolListNode.s_current as SoulBookMonsterItemView;
        var chapterItemModel = chapterItemView.Data;
        // Opens the page with only a chapter id, so SyncChapter selects the monster.
        Single<UIHandler>.Instance.ShowPage(string.Format("SoulChapterBookPage&{0}", chapterItemModel.ID));
    }

    /// <summary>
    /// In chapter mode, back clears the argument and refreshes, which parses to chapter 0 and shows
    /// the index. In index mode, back leaves the page.
    /// </summary>
    void SetBack(bool backChapterList)
    {
        if (backChapterList)
        {
            mMenuBar.SetBack(() =>
                {
                    Single<UIHandler>.Instance.GetPageInfo("SoulChapterBookPage").arg = string.Empty;
                    RefreshView();
                });
        }
        else
        {
            mMenuBar.SetBack(LeavePage);
        }
    }

    /// <summary>
    /// Calls SetPos on every node currently in the monster list. ChapterListPosSet does the same
    /// for the chapter list.
    /// </summary>
    void MonsterListPosSet()
    {
        for (int i = 0; i < mMonsterPoolList.m_dynamicNodes.Count; i++)
        {
            SoulBookMonsterItemView miniView = mMonsterPoolList.m_dynamicNodes[i] as SoulBookMonsterItemView;
            miniView.SetPos();
        }
    }


    void ChapterListPosSet()
    {
        for (int i = 0; i < mChapterPoolList.m_dynamicNodes.Count; i++)
        {
            SoulBookMonsterItemView miniView = mChapterPoolList.m_dynamicNodes[i] as SoulBookMonsterItemView;
            miniView.SetPos();
        }
    }

    /// <summary>
    /// Undoes SetPos on the chapter list nodes. LeavePage calls it before leaving.
    /// </summary>
    void ChapterListPosReset()
    {
        for (int i = 0; i < mChapterPoolList.m_dynamicNodes.Count; i++)
        {
            SoulBookMonsterItemView miniView = mChapterPoolList.m_dynamicNodes[i] as SoulBookMonsterItemView;
            miniView.ResetPos();
        }
    }

    public void LeavePage()
    {
        ChapterListPosReset();
        mResetAnim.Play();
        Single<UIHandler>.Instance.ShowLastPage();
    }

    /// <summary>
    /// Opens the item info page for the monster's key item, with its source options shown.
    /// </summary>
    void OnSource()
    {
        Single<UIHandler>.Instance.ShowPage(string.Format("ItemInfoPage&{0}&{1}&{2}" +
            "&{3}&{4}&&&{5}", mMonsterInfo.key, 0, ItemType.Item, string.Empty, "showBtnSources", "showSources"));
    }

}
