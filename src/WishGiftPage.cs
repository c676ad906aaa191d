/*
 * Shows a story's wish rewards. Each story has a run of wish entries in static data: the last
 * entry is the main reward, shown as a rotating 3D model, and the rest fill a scroll list.
 * RefreshView picks the story into RiskState.curWishStory unless Pop was set by the arrows, then
 * sets the claim button, arrows and side hint markers. Claims arrive through the StoryWishEvent
 * listener or the button and go to OnReceive, which sends the request and refreshes on reply. The
 * listener and the loaded model live only between OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;
public class WishGiftPage : View
{
    public UILabel title;
    public UILabel Award;
    public ScrollViewHelper scrollHelper;

    public GameObject MainAward;
    public UILabel MainAwardName;
    public UIButton btn;
    /// <summary>
    /// Main reward of the shown story. It is set by RefreshView and read by OnDialog and
    /// OnBtnReceive, so RefreshView must run before either.
    /// </summary>
    JDstoryWish main_wish;
    public GameObject tipInfo;
    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Sends "!" for the page's tag when any entry is unlocked by TopPassStageID but not yet
    /// claimed in its story. Otherwise it sends an empty string so the tag clears.
    /// </summary>
    public static void ShowNotification()
    {
        string ret = string.Empty;
        foreach (var info in StaticDatar.GetSingle().m_storyWish_list)
        {
           if(info.limit<=Single<RiskState>.Instance.TopPassStageID&&
               !GameInfo.UserInfo.story.GetElement(info.story.ToString()).wish.Contains(info.id))
           {
               ret = "!";
               break;
           }
        }
        Single<EventManager>.Instance.SendEvent<string>("TAG_WishGiftPage", ret);

    }
    public GameObject leftBtn;
    public GameObject rightBtn;
    public UILabel BtnLabel;

    private int curStory=0;
    /// <summary>
    /// Dragging rotates the model, and both arrows stay hidden until RefreshView decides which
    /// apply.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(mMainItemObj).onDrag = OnDrag;
        leftBtn.SetActive(false);
        rightBtn.SetActive(false);
        titleSprite.MakePixelPerfect();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable so a hidden page does not handle claim events.
        Single<EventManager>.Instance.AddListener<int>("StoryWishEvent", OnReceive);
    }
    public GameObject mMainItemObj;
    public Transform rotationRoot;
    public Transform root;
    public Transform eff;

    public Transform dialogRoot;
    private NPCDialog mDialog;
    private GameObject mAwardUnit;
    private Transform mEquipOffsetTrans;
    private float mEquipYRotation;
    /// <summary>
    /// Lines the character may say; RefreshView fills them only for non-equipment rewards.
    /// </summary>
    private List<string> mTopics = new List<string>();
    /// <summary>
    /// Clicking a character reward shows a random topic, and r % 3 picks the gesture. For example,
    /// r = 4 gives 1 and plays Idle1, while r = 3 gives 0 and keeps the current clip; Idle is
    /// queued after either gesture. The dialog is created once and reused.
    /// </summary>
    private void OnDialog(GameObject go)
    {
        if (main_wish.modelType == 0 || mTopics.Count == 0) return;
        if (mDialog == null)
        {
            var obj = Single<UIHandler>.Instance.GetUnitInstance("NPCDialog");
            mDialog = obj.GetComponent<NPCDialog>();
            mDialog.Trans.parent = dialogRoot;
        }
        int r = UnityEngine.Random.Range(0, mTopics.Count);
        var ani = mAwardUnit.GetComponent<AvatarUnit>().Ani;
        if (r % 3 == 1)
        {
            if (ani.GetClip("Idle1") != null)
            {
                ani.Play("Idle1");
                ani.PlayQueued("Idle");
            }
        }
        else if (r % 3 == 2)
        {
            if (ani.GetClip("Idle2") != null)
            {
                ani.Play("Idle2");
                ani.PlayQueued("Idle");
            }
        }
        mDialog.transform.localPosition = Vector3.zero;
        mDialog.Show(mTopics[r], null, null, 2.0f, 3.0f);
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    /// <summary>
    /// Moves one story later in WishList, but never past the index of MaxStageID. Setting Pop stops
    /// RefreshView from snapping back to the first unfinished story.
    /// </summary>
    public void OnRight()
    {
        int index = GetIndex(Single<RiskState>.Instance.curWishStory);
        int max = GetIndex(Single<RiskState>.Instance.MaxStageID);
        if (index < max)
        {
            Pop = true;
            index += 1;
            Single<RiskState>.Instance.curWishStory = Single<RiskState>.Instance.WishList[index];
            RefreshView();
        }
    }

    /// <summary>
    /// Mirror of OnRight that stops at the first story.
    /// </summary>
    public void OnLeft()
    {
        int index = GetIndex(Single<RiskState>.Instance.curWishStory);
        if (index > 0)
        {
            Pop = true;
            index -= 1;
            Single<RiskState>.Instance.curWishStory = Single<RiskState>.Instance.WishList[index];
            RefreshView();
        }
    }

    /// <summary>
    /// Claims only when the id is absent from the current story's claimed list and TopPassStageID
    /// has reached the entry's limit. Otherwise it opens the entry's jump page if TopNormStageID
    /// reaches the limit, or else the normal risk page.
    /// </summary>
    void OnReceive(int id)
    {
        var v = StaticDatar.GetSingle().m_storyWish_dic.GetElement(id);
        if (!GameInfo.UserInfo.story.GetElement(Single<RiskState>.Instance.curWishStory.ToString()).wish.Contains(id)
            && (Single<RiskState>.Instance.TopPassStageID >= v.limit))
        {
            
              NetworkArgument networkArgument = new NetworkArgument();
            networkArgument.AddParam("$id",(string)GameInfo.Cookie);
            networkArgument.AddParam("id",id);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_STORY_WISH, networkArgument, (msgId, msg) =>
            {
                var netmsg = msg as NetMsg;
                GameInfo.SyncUserDataAndShow(netmsg.cache);
                var story = v.story;
                // Creates the story record when the player has none, so the claimed id can be
                // added locally after the server sync.
                if (!GameInfo.UserInfo.story.ContainsKey(story.ToString()))
                    GameInfo.UserInfo.story[story.ToString()] = new StoryData();
                GameInfo.UserInfo.story[story.ToString()].wish.Add(id);
                // Four claims mark a story as finished, and clearing Pop lets RefreshView move on
                // to the next unfinished story.
                if (GameInfo.UserInfo.story[story.ToString()].wish.Count >= 4)
                    Pop = false;
                RefreshView();
            });
        }
        else
        {
            Debug.Log("RiskState.Instance.TopPassStageID:"+Single<RiskState>.Instance.TopPassStageID);
            Debug.Log(" main_wish.limit:" + v.limit);
            if (Single<RiskState>.Instance.TopNormStageID >= v.limit)
            {
                Single<UIHandler>.Instance.ShowPage(v.jump, v.limit.ToString());
                return;

            }
            else
                Single<UIHandler>.Instance.ShowPage("RiskPage&normal");
            
        }


    }
    public void OnBtnReceive()
    {
        OnReceive(main_wish.id);
    }

    /// <summary>
    /// Expects WishList in ascending order. With [10, 20, 30], 20 gives 1 and 25 gives 1 (the last
    /// entry below it). Also, 5 gives 0 and 40 gives 2.
    /// </summary>
    public int GetIndex(int curStory)
    {
        int index = 0;
        foreach (var v in Single<RiskState>.Instance.WishList)
        {
            if (v == curStory)
                return index;
            else if (v > curStory)
                return Math.Max(index - 1, 0);
            index += 1;

        }
        return Single<RiskState>.Instance.WishList.Count - 1;
    }
    public UISprite titleSprite;
    public GameObject leftTipInfo;
    public GameObject rightTipInfo;
    public override void RefreshView()
    {
        // Without Pop, picks the first story in static order that has no record or fewer than four
        // claims. If every story is done, it uses the last entry's story. A story id of 0 counts
        // as not found.
        if (!Pop)
        {
            int curAchieveStory = -1;
            foreach (var info in StaticDatar.GetSingle().m_storyWish_list)
            {
                if (!GameInfo.UserInfo.story.ContainsKey(info.story.ToString())
                    || GameInfo.UserInfo.story.GetElement(info.story.ToString()).wish.Count < 4)
                {
                    curAchieveStory = info.story;
                    break;
                }
            }
            if (curAchieveStory > 0)
                Single<RiskState>.Instance.curWishStory = curAchieveStory;
            else
                Single<RiskState>.Instance.curWishStory = StaticDatar.GetSingle().m_storyWish_list[StaticDatar.GetSingle().m_storyWish_list.Count - 1].story;
        }
        // Entries of the shown story in static order. At least one is needed: the last becomes the
        // main reward, and those up to index Count - 2 fill the scroll list.
        var mList = new List<JDstoryWish>();
        Debug.Log("RiskState.Instance.curWishStory" + Single<RiskState>.Instance.curWishStory);
        foreach (var info in StaticDatar.GetSingle().m_storyWish_list)
        {
            if (info.story == Single<RiskState>.Instance.curWishStory)
            {
                mList.Add(info);
            }
        }
        scrollHelper.Data.Clear();

        for (int i = 0; i <= mList.Count - 2; i++)
        {
            var data = mList[i];
            scrollHelper.Data.Add(data);
        }
        scrollHelper.Init();
        main_wish = mList[mList.Count - 1];
        title.text = Localization.Get(4883, Single<RiskState>.Instance.curWishStory);
        // The reward text is the first item's name with its colour tags removed.
        Award.text = Localization.Get(4884, GameCore.Utility.RemoveColor(InventoryController.ItemGroupContent(main_wish.item[0], true)[0].Name));
        var storyWish = GameInfo.UserInfo.story.GetElement(Single<RiskState>.Instance.curWishStory.ToString());
        // A claimed reward disables the button, and an unlocked one enables it with the tip shown.
        // A locked one stays enabled too, because OnReceive then sends the player toward the stage
        // that unlocks it.
        if (storyWish.wish.Contains(main_wish.id))
        {
            GameCore.Utility.SetBtnState(btn, false);
            tipInfo.SetActive(false);

            BtnLabel.text = Localization.Get(4875);
            BtnLabel.spacingX = 0;
        }
        else if (Single<RiskState>.Instance.TopPassStageID >= main_wish.limit)
        {
            Debug.Log(">>>>>>>>main_wish.limit:" + main_wish.limit);
            GameCore.Utility.SetBtnState(btn, true);
            tipInfo.SetActive(true);
            BtnLabel.text = Localization.Get(4872);
            BtnLabel.spacingX = 10;

        }
        else
        {
            BtnLabel.text = Localization.Get(4873);
            GameCore.Utility.SetBtnState(btn, true);
            tipInfo.SetActive(false);
            BtnLabel.spacingX = 10;
        }
        // Arrows follow list positions. Index 0 with max 2 shows only the right arrow, and index 1
        // with max 2 shows both. An index equal to or past a nonzero max shows only the left
        // arrow.
        int index = GetIndex(Single<RiskState>.Instance.curWishStory);
        int max = GetIndex(Single<RiskState>.Instance.MaxStageID);
        if (index > 0 && index < max)
        {
            leftBtn.SetActive(true); rightBtn.SetActive(true);
        }
        else if (index == 0 && max == 0)
        {
            leftBtn.SetActive(false); rightBtn.SetActive(false);
        }
        else if (index == 0)
        {
            leftBtn.SetActive(false); rightBtn.SetActive(true);
        }
        else
        {
            leftBtn.SetActive(true); rightBtn.SetActive(false);

        }
        var items = InventoryController.ItemGroupContent(main_wish.item[0], true);
       
      
        var wish = mList[mList.Count - 1];
        // modelType 0 shows the item as an equipment model. Any other type loads a character model
        // from wish.model and reloads its topics.
        if (wish.modelType == 0)
            {
                if (items.Count > 0)
                 {
                LoadEquipModel(items[0].ID);
                MainAwardName.text = items[0].Name;
                 }
            }
            else
            {
                MainAwardName.text = string.Empty;
                LoadValkyrieModel(wish.model);
                var npcInfo = StaticDatar.G.m_NPCList_dic.GetElement(StaticDatar.G.m_petBase_dic.GetElement(wish.model).npcid);
            mTopics.Clear();
            if (npcInfo.topic != null)
             {
                // Topics are split on '&' and newlines, and empty parts are dropped so a trailing
                // separator adds no blank topic.
                string[] ts = npcInfo.topic.Split(new char[] { '&', '\n' });
                foreach (string t in ts)
                {
                    if (!string.IsNullOrEmpty(t)) mTopics.Add(t);
                }
             }
        }
        #region TagLeftRight
        // The markers treat the static list as blocks of four entries per story, in WishList
        // order. At index 2, the left marker checks entries 0 to 7 and the right marker checks
        // entries from 12 onward.
        bool leftShine = false;
        for (int k = 0; k < index * 4; k++)
        {
           
                var wishstory = StaticDatar.GetSingle().m_storyWish_list[k];
                if (wishstory.limit <= Single<RiskState>.Instance.TopPassStageID
                    && !GameInfo.UserInfo.story.GetElement(wishstory.story.ToString()).wish.Contains(wishstory.id))
                {
                    leftShine = true;
                    break;
                }
        }
        leftTipInfo.SetActive(leftShine);
        bool rightShine = false;
        for (int k = (index + 1) * 4; k < StaticDatar.GetSingle().m_storyWish_list.Count; k++)
        {
            
            var wishstory = StaticDatar.GetSingle().m_storyWish_list[k];
            if (wishstory.limit <= Single<RiskState>.Instance.TopPassStageID
                 && !GameInfo.UserInfo.story.GetElement(wishstory.story.ToString()).wish.Contains(wishstory.id))
            {
                rightShine = true;
                break;
            }
        }
        rightTipInfo.SetActive(rightShine);
        #endregion
    }

    /// <summary>
    /// Fills a character model from helper lookups. UnlockItemNum is 0 once the character is
    /// unlocked, while UnlockItemCount is the amount of that item held.
    /// </summary>
    void ValkyrjaItemModelConvertor(JDpetBase data, ValkyrjaItemModel target)
    {
        var d = StaticDatar.G.m_petBase_dic.GetElement(data.id);

        target.ID = data.id;
        target.IsLineup = ValkyrjaHelper.ValkyrjaLineup(data.id);
        target.IsLocked = ValkyrjaHelper.CheckUnlockCond(data.id) ? false : true;
        target.Level = ValkyrjaHelper.ValkyrjaLevel(data.id);
        target.Name = d.name;
        target.Rank = ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, data.id);
        target.Title = d.title;
        target.LockCondHint = ValkyrjaHelper.ValkyrjaLockCondMsg(data.id);

        CostRes costItem = ValkyrjaHelper.UnlockCost(data);

        target.UnlockItemId = costItem.id;
        target.UnlockItemNum = target.IsLocked ? costItem.num : 0;
        target.UnlockItemCount = (int)GameInfo.GetCount(costItem.id);

    }

    private List<ValkyrjaItemModel> mValkyrjaInfoModelList = new List<ValkyrjaItemModel>();

    public float RotationSpeed = 1f;

    /// <summary>
    /// Rank rows are keyed id * 1000 + rank, so id 12 at rank 3 reads row 12003. A model id of 0
    /// hides the parent and returns null.
    /// </summary>
    private GameObject SetModel(ValkyrjaItemModel info, Transform parent)
    {
        var rankInfo = StaticDatar.G.m_petRank_dic.GetElement(info.ID * 1000 + info.Rank);
        var modelInfo = StaticDatar.G.m_model_dic.GetElement(rankInfo.model);
        parent.gameObject.SetActive(modelInfo.id > 0);
        if (modelInfo.id == 0) return null;
        var go = AvatarBank.GetSingle().GetMonsetrModel(rankInfo.model, "Sprite");
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one * modelInfo.soulbook_offset;
        var ani = go.GetComponent<Animation>();
        ani.enabled = true;
        return go;
    }

    /// <summary>
    /// Rebuilds the whole character list on each call to find this id, then moves the model under
    /// rotationRoot with a reset transform and turns it 190 degrees. AutoRotateSpeed 0 means it
    /// turns only when dragged, and clicks open the dialog.
    /// </summary>
    private void LoadValkyrieModel(int id)
    {
        UIEventListener.Get(mMainItemObj).onClick = OnDialog;
        root.localPosition = new Vector3(0, -150, -400);
        root.localScale = Vector3.one * 180f;
        rotationRoot.localRotation = Quaternion.identity;
        ReleaseUnit();
        StaticDatar.G.m_petBase_list.ConvertToList(ref mValkyrjaInfoModelList, ValkyrjaItemModelConvertor);

        foreach (var u in mValkyrjaInfoModelList)
        {
            if (u.ID == id)
            {
                mAwardUnit = SetModel(u, root);
                break;
            }
        }
        // With no matching character there is no model, so the rest of the setup is skipped.
        if (mAwardUnit == null) return;
        mAwardUnit.transform.parent = rotationRoot;
        mAwardUnit.transform.localRotation = Quaternion.identity;
        mAwardUnit.transform.localPosition = Vector3.zero;
        mAwardUnit.transform.localScale = Vector3.one;
        mAwardUnit.transform.SetLayer("UI");

        rotationRoot.localRotation = Quaternion.Euler(new Vector3(0f, 190f, 0f));

        Animation animation2 = mAwardUnit.GetComponent<AvatarUnit>().Ani;
        animation2.clip.name = "Idle";
        animation2["Idle"].time = 0;
        animation2["Idle"].speed = 1f;
        mEquipOffsetTrans = rotationRoot;
        Vector3 temp = mEquipOffsetTrans.localRotation.eulerAngles;
        mEquipYRotation = temp.y;
        AutoRotateSpeed = 0;

        eff.localScale = Vector3.one * 200;
        eff.localPosition = new Vector3(0f, 12, -445);
    }

    /// <summary>
    /// Builds the player's occupation avatar wearing only this item plus their wing, hides the body
    /// so only the gear shows, and freezes Safe_Idle at its first frame. The occupation's wqPoint
    /// (divided by 100), wqRotation and wqScale place it. It turns at AutoRotateSpeed and ignores
    /// clicks.
    /// </summary>
    private void LoadEquipModel(int id)
    {
        UIEventListener.Get(mMainItemObj).onClick = null;
        var npc_class = StaticDatar.GetSingle().m_NClass_dic.GetElement((int)GameInfo.UserInfo.Occupation);
        root.localPosition = new Vector3(0, 0, -400);
        root.localScale = Vector3.one * npc_class.wqScale;
        ReleaseUnit();
        var eequipIdList = new List<int>() { id };
        mAwardUnit = AvatarBank.GetSingle().GetAvatarModelByEquip((int)GameInfo.UserInfo.Occupation, eequipIdList, 0, false, GameInfo.UserInfo.wing);
        AvatarUnit currentAvatar = mAwardUnit.GetComponent<AvatarUnit>();
        currentAvatar.Ani.clip.name = "Safe_Idle";
        currentAvatar.Ani["Safe_Idle"].time = 0;
        currentAvatar.Ani["Safe_Idle"].speed = 0f;
        currentAvatar.HideBody();
        Transform offset = this.rotationRoot.Find("offset");
        mAwardUnit.transform.parent = offset;
        offset.localPosition = npc_class.wqPoint.GetVector() / 100;
        offset.localScale = Vector3.one;
        offset.localRotation = Quaternion.identity;

        mAwardUnit.transform.localPosition = Vector3.zero;
        mAwardUnit.transform.localRotation = Quaternion.Euler(npc_class.wqRotation.GetVector());
        mAwardUnit.transform.localScale = Vector3.one;

        mAwardUnit.transform.SetLayer("UI");

        rotationRoot.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

        mEquipOffsetTrans = rotationRoot;
        Vector3 temp = mEquipOffsetTrans.localRotation.eulerAngles;
        mEquipYRotation = temp.y;
        AutoRotateSpeed = -5f;

        eff.localScale = Vector3.one * 200;
        eff.localPosition = new Vector3(0f, 12, -445);


        Debug.DrawRay(rotationRoot.position, mAwardUnit.transform.position, Color.red);
    }

    Vector3 mEquipPos = Vector3.zero;


    public float AutoRotateSpeed = -5f;
    /// <summary>
    /// A drag turns the model by delta.x * RotationSpeed in the opposite direction, so a 10 pixel
    /// drag at speed 1 subtracts 10 degrees. The yaw is kept in mEquipYRotation rather than read
    /// back from eulerAngles, which wrap to 0-360.
    /// </summary>
    void OnDrag(GameObject go, Vector2 delta)
    {
        if (mEquipOffsetTrans != null)
        {
            mEquipYRotation -= delta.x * RotationSpeed;
            Vector3 temp = mEquipOffsetTrans.localRotation.eulerAngles;
            mEquipOffsetTrans.localRotation = Quaternion.Euler(temp.x, mEquipYRotation, temp.z);
        }
    }

    /// <summary>
    /// AutoRotateSpeed is in degrees per second, so at -5 two seconds take 10 degrees off the yaw.
    /// </summary>
    void Update()
    {
        if (mEquipOffsetTrans != null && AutoRotateSpeed != 0)
        {
            mEquipYRotation += AutoRotateSpeed * Time.deltaTime;
            Vector3 temp = mEquipOffsetTrans.localRotation.eulerAngles;
            mEquipOffsetTrans.localRotation = Quaternion.Euler(temp.x, mEquipYRotation, temp.z);
        }
    }

    /// <summary>
    /// When a Safe_Idle state exists, undoes LoadEquipModel's frozen clip and hidden body. It then
    /// deactivates the unit and returns it to AvatarBank, and the Unity object check skips
    /// destroyed units.
    /// </summary>
    private void ReleaseUnit()
    {
        if (mAwardUnit)
        {
            AvatarUnit avatar = mAwardUnit.GetComponent<AvatarUnit>();
            if (avatar.Ani["Safe_Idle"] != null)
            {
                avatar.Ani["Safe_Idle"].speed = 1;
                avatar.ShowBody();
            }
            mAwardUnit.SetActive(false);
            AvatarBank.GetSingle().ReleaseGo(mAwardUnit);
            mAwardUnit = null;
        }
    }

    /// <summary>
    /// Also returns the model to the bank, and the next RefreshView loads a new one.
    /// </summary>
    private void OnDisable()
    {

        Single<EventManager>.Instance.RemoveListener<int>("StoryWishEvent", OnReceive);
        ReleaseUnit();
    }
}
