/*
 * Draws one task row. SetInfo reads progress, completion, claim state, jump page and reward items
 * from the task data, and passes them as plain values to SetCommonInfo, which handles the layout.
 * The button has two jobs. When the task is incomplete and jump_id is positive, it opens that
 * page. When the task is complete and unclaimed, it raises CARNIVAL_RECEIVE with the task id for
 * the page to send.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;

public class CarnivalTaskNode : Node
{
    public UIButton btn;

    public Transform root;

    public GameObject TipObj;

    public UISprite rice;

    public UISprite title_bg;

    public UISprite bg;

    public UILabel btnLabel;

    public UILabel progressval;

    public UISprite progressSprite;

    public UISprite iconSprite;

    private string _id;

    public UILabel tipLabel;
    private bool open;
    private bool received;

    private int jump_id;

    private void Awake()
    {
        EventDelegate.Set(btn.onClick, OnReceive);
    }

    /// <summary>
    /// Does nothing once a task has been claimed, and nothing for an incomplete task without a jump
    /// page.
    /// </summary>
    void OnReceive()
    {
        if (!open && jump_id > 0)
        {
            Single<UIHandler>.Instance.ShowPage(jump_id);
        }
        else if (open && !received)
        {
            Single<EventManager>.Instance.SendEvent<string>("CARNIVAL_RECEIVE", _id);
        }
    }


    public UILabel desLabel;
    List<ItemView> items = new List<ItemView>();
    List<ItemModel> models = new List<ItemModel>();

    public override void SetInfo(object data)
    {
        JDcarnivalTask jdTask = data as JDcarnivalTask;


        long completed_num = Single<AchievementData>.Instance.GetNumByAchieveType(jdTask.type, jdTask.key);
        open = Single<AchievementData>.Instance.CheckComplete(jdTask.tar, jdTask.type, jdTask.key);
        received = Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", jdTask.id.ToString());
        models.Clear();
        // lfpage is parsed with int.Parse, so a non-numeric value throws FormatException before
        // the row is drawn.
        jump_id = int.Parse(jdTask.lfpage);
        for (int i = 0; i < jdTask.item.Count; i++)
        {
            ItemModel m = GameInfo.GetItemModeById(jdTask.item[i].key, jdTask.item[i].num);
            models.Add(m);
        }
        SetCommonInfo(jdTask.id.ToString(), jdTask.name, jdTask.icon, jdTask.tar, completed_num, models, open, received, jdTask.desc, jump_id);
    }


    /// <summary>
    /// Shared drawing path that takes plain values, so it can be called without task data; jump_id
    /// defaults to 0, which means no go-to page.
    /// </summary>
    public void SetCommonInfo(string id, string name, string icon, int tar, long completed_num, List<ItemModel> models, bool open, bool received, string des, int jump_id = 0)
    {

        _id = id;

        AtlasBank.Instance.SetSprite(iconSprite, icon, AtlasBank.ATALSTYPE.COMMON1);

        desLabel.text = des;

        // Item views are pooled and reused. Each one is placed 80 units to the right of the last
        // at 0.8 scale, and spare views are hidden. Example: with three pooled views and two
        // models, the third view is hidden. UIDragScrollView lets a drag on an item scroll the
        // list.
        for (int i = 0; i < models.Count; i++)
        {
            if (items.Count <= i)
            {
                GameObject obj = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
                ItemView itemview = obj.GetComponent<ItemView>();
                items.Add(itemview);
                itemview.CachedTrans.parent = root;
                itemview.gameObject.AddComponent<UIDragScrollView>();
            }
            items[i].gameObject.SetActive(true);
            items[i].Initialize(models[i]);
            items[i].CachedTrans.localScale = Vector3.one * 0.8f;
            items[i].CachedTrans.localPosition = Vector3.right * i * 80;
        }

        for (int i = models.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        // Example: 3 completed out of a target of 5 gives a fill of 0.6.
        progressSprite.fillAmount = (float)completed_num / (float)tar;

        // There are three states. A claimed task hides the button, shows tipLabel and turns green.
        // A claimable task shows the button labeled by localization key 4063 and the tip, also in
        // green. An incomplete task shows grey progress, shows a go-to button only when jump_id >
        // 0, and turns blue.
        if (open)
        {
            progressval.text = Utility.YellowColor(completed_num + "/" + tar);
            if (received)
            {
                TipObj.SetActive(false);
                tipLabel.enabled = true;
                btn.gameObject.SetActive(false);
                title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            }
            else
            {
                tipLabel.enabled = false;
                btnLabel.text = Localization.Get(4063);
                TipObj.SetActive(true);
                btn.gameObject.SetActive(true);
                Utility.SetBtnState(btn, true);
                title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            }
        }
        else
        {
            progressval.text = Utility.GreyColor(completed_num + "/" + tar);
            tipLabel.enabled = false;
            TipObj.SetActive(false);
            btn.gameObject.SetActive(jump_id > 0);
            Utility.SetBtnState(btn, true);
            btnLabel.text = Localization.Get("goto");
            title_bg.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
        }
    }

}
