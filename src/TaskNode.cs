/*
 * Shows one task row. SetInfo looks up the task template and fills the title, description,
 * progress count and bar, reward item views and completion colours. OnReceive raises "ReceiveTask"
 * with the task's group for a finished task; for an unfinished task it opens the template's jump
 * page.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;

public class TaskNode : Node 
{
    public UILabel title;
    public UISprite rice_sprite;
    public UISprite icon;
    public UILabel tip;
    public Transform root;
    public UILabel btn_label;
    public UISprite bg;
    public UISprite title_bg;

    /// <summary>
    /// Reward item views are created on demand and kept across SetInfo calls. Unused ones are
    /// hidden, not destroyed.
    /// </summary>
    List<GameObject> items = new List<GameObject>();

    private JDtask mTask;
    public GameObject tipNode;
    public GameObject receiveNode;
    public GameObject btnNode;
    public UILabel count;
    public UISprite progress;
    bool mComplete;

    public void SetInfo(TaskInfo taskInfo)
    {
        Go.name = "TaskNode_" + taskInfo.id;
        mTask = StaticDatar.GetSingle().m_task_dic.GetElement(taskInfo.id);
        title.text = mTask.name;
        tip.text = mTask.desc;

        int i = 0;
        
        long num = Single<TaskHelper>.Instance.GetCompleteNum(taskInfo.id);
        long tag = Single<TaskHelper>.Instance.GetTargetNum(taskInfo.id);
        // Progress of 3 with a target of 10 shows "3/10" and fills the bar to 0.3.
        mComplete = num >= tag;
        count.text = num + "/" + tag;
        progress.fillAmount = (float)num / (float)tag;

        foreach (var item in mTask.item)
        {
            // A new item view is fetched only when the pool is shorter than the reward list.
            if (items.Count <= i)
            {
                items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp"));
                items[i].transform.parent = root;
            }
            items[i].SetActive(true);
            ItemModel itemModel = new ItemModel();
            itemModel.SetInfo(item);
            items[i].GetComponent<ItemView>().Initialize(itemModel);
            items[i].transform.localScale = Vector3.one * 0.9f;
            // Items 0 and 1 sit at x 0 and 76. Later items go left: item 2 at -76 and item 3 at
            // -152.
            if (i >= 2)
            {
                items[i].transform.localPosition = Vector3.right * (1 - i) * 76;
            }
            else
            {
                items[i].transform.localPosition = Vector3.right * i * 76;
            }
            i++;
        }

        // Continues from the last used index to hide views left over from an earlier, longer
        // reward list.
        for (; i < items.Count; i++)
        {
            items[i].SetActive(false);
        }

        btnNode.SetActive(true);
        btnNode.SetActive(true);
        receiveNode.SetActive(false);
        // Completed tasks get the green badge, green colour and one button text; others get blue
        // and another text.
        if (mComplete)
        {
            tipNode.SetActive(true);
            rice_sprite.spriteName = "common_lister_02_badge";
            btn_label.text = Localization.Get(4063);
            Color c = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            title_bg.color = c;
            bg.color = c;
        }
        else
        {
            tipNode.SetActive(false);
            rice_sprite.spriteName = "common_lister_01_badge";
            btn_label.text = Localization.Get(4071);
            Color c = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            title_bg.color = c;
            bg.color = c;
        }
    }

    public void OnReceive()
    {
        if (mComplete)
        {
            Single<EventManager>.Instance.SendEvent<string>("ReceiveTask", mTask.group.ToString());
        }
        else
        {
            Debug.Log("LevelHelper.MaxLv"+LevelHelper.MaxLv+"mTask.key"+mTask.key);
            // An unfinished task jumps to its page, passing the key as text only when the key is
            // positive.
            Single<UIHandler>.Instance.ShowPage(mTask.jump,mTask.key>0?mTask.key.ToString():string.Empty);
        }
    }
}
