/*
 * Builds one expandable task row. SetInfo reads progress and claim state from AchievementData,
 * then colours and labels the row, lays out the reward item views and picks the button layout, and
 * finally Open or Hide sizes the row. Expanding goes through an event: OnSwitchState sends
 * SwitchAchieveState with this task id, or 0 to collapse, and the listener calls RefreshState on
 * every row, so at most one row stays open. OnReceive sends ReceiveAchieveTask with the task id to
 * start the claim request.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;

public class AchieveNode : Node
{
    /// <summary>
    /// Collapsed row height. When open, the rules panel's blackBg height is added to both the
    /// background and the collider.
    /// </summary>
    const int BASEHEIGHT = 130;
    public UISprite bg;
    public BoxCollider mCollider;
    public AchievementRules achievementRules;
    public Transform bottomRoot;
    public UISprite icon;
    public UILabel title;
    public UILabel state;
    public GameObject received_btn;
    public GameObject switchBtn;
    public Transform root;
    public UILabel progress_val;
    public UISprite title_bg;
    public UISprite rice;
    public UISprite Flag;
    public int task_id;

    /// <summary>
    /// Pooled reward item views, reused across SetInfo calls. Surplus views are hidden, never
    /// destroyed.
    /// </summary>
    List<GameObject> items = new List<GameObject>();

    /// <summary>
    /// Collects the title ItemModel built in SetInfo; cleared each time rewards are redrawn.
    /// </summary>
    List<ItemModel> im_list = new List<ItemModel>();
    public UISprite mask;
    /// <summary>
    /// Whether the rules panel is expanded. SetInfo keeps it open across refreshes unless reset is
    /// true.
    /// </summary>
    bool open = false;
    public UISprite openSprite;
    public UISprite hideSprite;
    public GameObject awardRoot;
    bool canReceive = false;
    public bool CanReceive { get { return canReceive; } }

    public void OnSwitchState()
    {
        // An open row sends 0, so RefreshState hides every row whose task id is not 0.
        if (open)
        {
            Single<EventManager>.Instance.SendEvent("SwitchAchieveState", 0);
        }
        else
        {
            Single<EventManager>.Instance.SendEvent("SwitchAchieveState", task_id);
        }
    }

    public void RefreshState(int id)
    {
        if (task_id == id)
        {
            Open();
        }
        else
        {
            Hide();
        }
    }

    void Open()
    {
        open = true;

        openSprite.enabled = false;
        hideSprite.enabled = true;
        achievementRules.Go.SetActive(true);
        bg.height = BASEHEIGHT + achievementRules.blackBg.height;
        // Moves the collider centre down by half the added height so the collider still covers the
        // grown background; e.g. blackBg 200 gives centre y -100 and collider height 330.
        mCollider.center = new Vector3(0, -achievementRules.blackBg.height / 2, 0);
        mCollider.size = new Vector3(560, BASEHEIGHT + achievementRules.blackBg.height, 1);

        // Moves the lower content below the expanded rules panel.
        bottomRoot.localPosition = Vector3.down * achievementRules.blackBg.height;
    }

    void Hide()
    {
        open = false;
        openSprite.enabled = true;
        hideSprite.enabled = false;
        achievementRules.Go.SetActive(false);
        bg.height = BASEHEIGHT;
        mCollider.center = new Vector3(0, 0, 0);
        mCollider.size = new Vector3(560, 130, 1);
        bottomRoot.localPosition = Vector3.zero;
    }
    public void SetInfo(JDachieveTask task,bool reset)
    {

        // Outside the CN and TW locales the award label is hidden and the reward items shift 20
        // units right.
        if (Config.CurLocal != Local.Local_CN && Config.CurLocal != Local.Local_TW)
        {
            awardRoot.GetComponent<UILabel>().gameObject.SetActive(false);
            root.localPosition = new Vector3(20, 0, 0);
        }

        AtlasBank.Instance.SetSprite(icon, task.icon, AtlasBank.ATALSTYPE.COMMON1);
     
        task_id = task.id;

        long needNum = Single<AchievementData>.Instance.GetFullNum(task.id);
        long curNum = Single<AchievementData>.Instance.GetCompleteNum(task.id);
        // canReceive starts true only while checkReceive is false for this task.
        canReceive = !Single<AchievementData>.Instance.checkReceive(task.id);
        
        title.text = task.name;
        // With comp == 1 the task counts as met while curNum does not exceed needNum, and the raw
        // count is shown. Otherwise curNum must reach needNum and the shown count is capped; e.g.
        // 15 of 10 shows 10/10.
        if (StaticDatar.GetSingle().m_achieveType_dic.GetElement(task.type).comp == 1)
        {
            canReceive = canReceive && !(curNum > needNum);
            progress_val.text = curNum + "/" + needNum;
        }
        else
        {
            canReceive = canReceive && !(curNum < needNum);
            progress_val.text = System.Math.Min(curNum, needNum) + "/" + needNum;
        }
        // The completion branch below sets the button again: only a completed row with
        // checkReceive false shows it. canReceive therefore only feeds the CanReceive property.
        received_btn.SetActive(canReceive);
        mask.enabled = false;
        bool showAward = true;
        if (Single<AchievementData>.Instance.CheckComplete(task.id))
        {
            rice.spriteName = "common_lister_02_badge";
            Flag.spriteName = "Risk_flag03";
            title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
         
             
            if (Single<AchievementData>.Instance.checkReceive(task.id))
            {
                icon.spriteName = "ChengJiu2";

                received_btn.SetActive(false);
                showAward = false;
                state.text = Localization.Get(4119);
                state.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            }
            else
            {
                icon.spriteName = "ChengJiu";
                state.text = string.Empty;
                received_btn.SetActive(true);
            }
        }
        else
        {
            state.text = Localization.Get(4067);
            state.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            Flag.spriteName = "Risk_flag04";
            icon.spriteName = "ChengJiu";
            rice.spriteName = "common_lister_01_badge";
            title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            received_btn.SetActive(false);
        }

        awardRoot.SetActive(showAward);
        // One view per unfolded item from task.item, then one for task.title if it is positive.
        // Each is scaled to 0.75 and spaced 70 units from x 0; e.g. two items and a title land at
        // 0, 70 and 140.
        if (showAward)
        {
            im_list.Clear();
            List<ItemModel> local_itemholder = BasicHelper.UnfoldItemModelList(task.item, true);

            int i = 0;
            foreach (var item in local_itemholder)
            {
                if (items.Count <= i)
                {
                    items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp"));
                    items[i].transform.parent = root;
                }
                items[i].SetActive(true);
                items[i].GetComponent<ItemView>().Initialize(item);
                items[i].transform.localScale = Vector3.one * 0.75f;
                items[i].transform.localPosition = Vector3.right * i * 70 + new Vector3(-0, 0, 0);
                i++;
            }

            if (task.title > 0)
            {
                if (items.Count <= i)
                {
                    items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp"));
                    items[i].transform.parent = root;
                    // A UIDragScrollView is added only to views first created at this slot.
                    items[i].AddComponent<UIDragScrollView>();
                }
                items[i].SetActive(true);
                ItemModel im = new ItemModel(task.title, string.Empty);
                im_list.Add(im);
                items[i].GetComponent<ItemView>().Initialize(im);
                items[i].transform.localScale = Vector3.one * 0.75f;
                items[i].transform.localPosition = Vector3.right * i * 70 + new Vector3(-0, 0, 0);
                i++;
            }

            // Hides pooled views beyond the ones used this time.
            for (; i < items.Count; i++)
            {
                items[i].SetActive(false);
            }
        }


        // Type 1000 rows get the expand button and rules text from task.key. Their claim button
        // and state label move to x 128 and 138 instead of 206.
        if (task.type == 1000)
        {
            switchBtn.SetActive(true);
            achievementRules.SetInfo(task.key);
            received_btn.transform.localPosition = new Vector3(128, -22, 0);
            state.transform.localPosition = new Vector3(138, -25, 0);
        }
        else
        {
            switchBtn.SetActive(false);
            received_btn.transform.localPosition = new Vector3(206, -22, 0);
            state.transform.localPosition = new Vector3(206, -25, 0);
        }
        // A reset or a closed row collapses. An open row is expanded again so its sizes follow the
        // new rules text.
        if (reset || !open)
        {
            Hide();
        }
        else Open();
    }

    public void OnReceive()
    {
        Single<EventManager>.Instance.SendEvent("ReceiveAchieveTask", task_id);
    }
}
