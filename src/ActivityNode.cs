/*
 * Draws one task row: title, reward items, progress bar, state colours and an action button.
 * ActivityData decides whether the task is pending, complete or claimed. Pressing the button
 * either raises the ReceiveDayTask event that ActivityPage handles or opens the task's jump page.
 * Reward item objects are pooled per row and reused across SetInfo calls.
 */
using GameCore;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityNode : Node
{
    public UILabel title;
    public UISprite rice_sprite;
    public UISprite icon;
    public UnityEngine.Transform root;
    public UILabel btn_label;
    public UISprite bg;
    public UISprite title_bg;
    private JDdayTask mTask;
    private bool mComplete;
    public UISprite progress_sprite;
    public UILabel progress_val;
    public GameObject tipInfo;
    public GameObject btnObj;
    public UILabel receiveTip;
    public UISprite flagSprite;
    public UILabel tip;
    public UILabel lockLabel;

    private List<GameObject> items = new List<GameObject>();

    public override void SetInfo(object info)
    {
        JDdayTask task = info as JDdayTask;
        this.mTask = task;
        // desc is shown when present; otherwise name.
        if (string.IsNullOrEmpty(task.desc))
        {
            this.title.text = task.name;
        }
        else
        {
            this.title.text = task.desc;
        }


        int index = 0;
        this.mComplete = Single<ActivityData>.Instance.CheckComplete(task.id);

        foreach (ItemGroupInfo itemGroupInfo in task.item)
        {
            // New units are made only when the pool is short. Each is parented under root and
            // given a UIDragScrollView so a drag on it still scrolls the list.
            if (this.items.Count <= index)
            {
                this.items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp"));
                this.items[index].transform.parent = this.root;
                this.items[index].AddComponent<UIDragScrollView>();
            }
            this.items[index].SetActive(true);
            ItemModel itemModel = new ItemModel();
            itemModel.SetInfo(itemGroupInfo);

            this.items[index].GetComponent<ItemView>().Initialize(itemModel);
            this.items[index].transform.localScale = Vector3.one * 0.9f;

            // Items 0 and 1 sit at x 0 and 76. From index 2 the offset is (1 − index) × 76, so
            // index 2 lands at −76 and index 3 at −152.
            if (index >= 2)
            {
                this.items[index].transform.localPosition = Vector3.right * (1 - index) * 76;
            }
            else
            {
                this.items[index].transform.localPosition = Vector3.right * index * 76;
            }


            index++;
        }

        // Pooled items beyond this task's reward count are hidden rather than destroyed, ready for
        // the next SetInfo.
        for (; index < items.Count; ++index)
        {
            items[index].SetActive(false);
        }



        if (this.mComplete)
        {
            {
                // A claimed task hides the button, greys the row and shows the received tip. A
                // complete but unclaimed task shows button text 4404 on green.
                if (Single<ActivityData>.Instance.CheckReceive(task.id))
                {
                    this.btnObj.SetActive(false);
                    this.tipInfo.SetActive(false);
                    this.rice_sprite.spriteName = "common_lister_02_badge";
                    this.bg.color = (this.title_bg.color = Utility.ListUnselectColor);
                    this.receiveTip.enabled = true;
                }
                else
                {
                    this.receiveTip.enabled = false;
                    this.btnObj.SetActive(true);
                    this.tipInfo.SetActive(true);
                    this.rice_sprite.spriteName = "common_lister_02_badge";
                    this.btn_label.text = Localization.Get(4404);
                    this.bg.color = (this.title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green));
                }
                lockLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            receiveTip.enabled = false;
            // An incomplete task gets a button only when show is 0 and the target check returns
            // empty. Otherwise the returned text is shown as a lock tip instead.
            string unlockTip = Single<UIHandler>.Instance.CheckInPage(mTask.target);
            lockLabel.text = unlockTip;
            if (task.show == 0 && string.IsNullOrEmpty(unlockTip))
            {
                btnObj.SetActive(true);
                lockLabel.gameObject.SetActive(false);
            }
            else
            {
                btnObj.SetActive(false);
                lockLabel.gameObject.SetActive(true);
            }
            this.tipInfo.SetActive(false);
            this.rice_sprite.spriteName = "common_lister_01_badge";
            this.btn_label.text = Localization.Get(4071);
            this.bg.color = (this.title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue));
        }

        {
            // Progress is capped at tar, so a value of 15 against tar 10 shows "10/10" with fill
            // 1.
            int val = Math.Min(Single<ActivityData>.Instance.GetCompVal(task.id), task.tar);
            this.progress_val.text = val + "/" + task.tar;
            this.progress_sprite.fillAmount = (float)val / (float)task.tar;
        }

        // show 1 tasks get the badge and a flag: Risk_flag03 when complete, Risk_flag04 otherwise.
        // The icon is set in both branches.
        if (task.show == 1)
        {
            this.rice_sprite.enabled = true;
            flagSprite.enabled = true;
            if (mComplete)
                flagSprite.spriteName = "Risk_flag03";
            else
                flagSprite.spriteName = "Risk_flag04";
            AtlasBank.Instance.SetSprite(this.icon, task.icon, AtlasBank.ATALSTYPE.COMMON1);
        }
        else
        {
            this.rice_sprite.enabled = false;
            AtlasBank.Instance.SetSprite(this.icon, task.icon, AtlasBank.ATALSTYPE.COMMON1);
            flagSprite.enabled = false;
        }
    }

    /// <summary>
    /// Uses mComplete from the last SetInfo. A complete task raises ReceiveDayTask with its id;
    /// otherwise the task's jump page opens.
    /// </summary>
    public void OnReceive()
    {
        if (mComplete)
        {
            Single<EventManager>.Instance.SendEvent<int>("ReceiveDayTask", mTask.id);
        }
        else
        {
            Single<UIHandler>.Instance.ShowPage(mTask.jump, string.Empty);
        }
    }
}
