/*
 * Shows the player's membership level and progress toward the next one, and animates a panel that
 * expands to page through each level's perk text. Refresh reads the level and the amount spent
 * from the shared user info, and runs on enable and on every charge event. OnDetail flips an open
 * flag, and Update follows it by tweening the background height and root position through t. The
 * perk list is built by UpdateView only once the opening tween completes. OnLeft and OnRight step
 * curIndex within the level table and rebuild the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipUnit : GameCore.View {

    public UILabel current_vip_label;
    public UILabel progress_label;
    public UILabel next_charge_value;
    public UILabel next_vip_label;
    public UIButton detailBtn;
    public UISprite progress_sprite;

    public UISprite bg;

    /// <summary>
    /// Pooled perk rows: UpdateView adds rows only when a level has more lines than exist and hides
    /// the surplus instead of destroying it.
    /// </summary>
    List<VipInfoItem> items = new List<VipInfoItem>();

    public Transform root;

    bool open;
    public UILabel btnLabel;

    public GameObject DetailObject;
    public GameObject blockBG;
    public GameObject info;
    public UILabel tip;
    public int curIndex;

    public UILabel title;

    /// <summary>
    /// Tween position from 0 (closed) to 1 (open); a negative value means no tween is running, and
    /// Update then does nothing.
    /// </summary>
    float t = 0f;

    public Transform grid;
    public GameObject node;

    public UIScrollBar scrollBar;
    public UIAnchor anchor;

    public UIButton btnLeft;
    public UIButton btnRight;

    public Transform chargeValT;
    public Transform nextVipT;

    private GameObject BtnObj;
    public GameObject nextTipNode;

	public UITable table_levelUp;

    public void Awake()
    {
        root.localPosition = Vector3.zero;
        BtnObj = detailBtn.gameObject;
        
        bg.height = 100;
        Close();
        // Close sets t to 1, which would animate the panel shut; resetting it to 0 makes the first
        // Update snap straight to the closed pose instead.
        t = 0;
        node.SetActive(false);
    }

    void OnDisable()
    {
        Single<GameCore.EventManager>.Instance.RemoveListener("RMB_CHARGE_EVENT", Refresh);
    }

    public void OnEnable()
    {
        Close();
        t = 0;
        Refresh();
        // Added on enable and removed in OnDisable, so charge events refresh this screen only
        // while it is active.
        Single<GameCore.EventManager>.Instance.AddListener("RMB_CHARGE_EVENT", Refresh);

    }

    public void Refresh()
    {
        current_vip_label.text = GameCore.GameInfo.UserInfo.Vip.ToString();
        // At the last level there is no next level to show, so the progress section is hidden and
        // the bar is drawn full.
        if (GameCore.GameInfo.UserInfo.Vip >= StaticDatar.GetSingle().m_vip_list.Count - 1)
        {
            info.SetActive(false);
            tip.enabled = true;
            int next_need_rmb = StaticDatar.GetSingle().m_vip_dic[GameCore.GameInfo.UserInfo.Vip].rmb;
            int cur_rmb = next_need_rmb;
            progress_label.text = string.Empty;
            progress_sprite.fillAmount = 1;
        }
        else
        {
            info.SetActive(true);
            tip.enabled = false;
            int cur_rmb = GameCore.GameInfo.UserInfo.vipExp;
            Debug.Log(">>>>>>>>>>>>>>>>>>>>cur_rmb:" + cur_rmb);
            // Example: a vipExp of 300 and a next-level requirement of 500 give a fill of 0.6, the
            // label "300/500" and 200 still to charge.
            int next_need_rmb = StaticDatar.GetSingle().m_vip_dic[GameCore.GameInfo.UserInfo.Vip + 1].rmb;
            int tempCur = cur_rmb;
            int tempMax = next_need_rmb;
            progress_sprite.fillAmount = (float)tempCur / tempMax;
            progress_label.text = tempCur + "/" + tempMax;
            next_charge_value.text = (next_need_rmb - cur_rmb) + " ";
            next_vip_label.text = "VIP " + (GameCore.GameInfo.UserInfo.Vip + 1);
        }
        // The perk browser restarts at the player's own level on every refresh.
        curIndex = GameCore.GameInfo.UserInfo.Vip;
		table_levelUp.Reposition ();
    }

    public override void RefreshView()
    {
        anchor.enabled = true;
    }

    public void OnDetail()
    {
        if (!open)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    public void Open()
    {
        open = true;
        btnLabel.text = Localization.Get(4052);

        BtnObj.SetActive(false);
        blockBG.SetActive(true);
        t = 0;
    }

    void Close()
    {
        open = false;
        btnLabel.text = Localization.Get(4031);

        BtnObj.SetActive(true);
        DetailObject.SetActive(false);
        blockBG.SetActive(false);
        t = 1f;
    }

    /// <summary>
    /// Splits the perk text of level curIndex on newlines, skips blank lines and fills one row per
    /// line; the vip argument only feeds the title, so every caller passes curIndex.
    /// </summary>
    void UpdateView(int vip)
    {
        title.text = "VIP " + vip + " " + Localization.Get(4061);

        int cur = 0;
        foreach (string desc in StaticDatar.GetSingle().m_vip_list[curIndex].des.Split('\n'))
        {
            if (string.IsNullOrEmpty(desc)) { continue; }
            if (cur >= items.Count)
            {
                GameObject obj = Single<GameCore.UIHandler>.Instance.Instantiate(node, grid);
                items.Add(obj.GetComponent<VipInfoItem>());
            }
            items[cur].Go.SetActive(true);
            items[cur].SetInfo(desc, cur);

            cur++;
        }

        for (; cur < items.Count; cur++)
            items[cur].Go.SetActive(false);

        this.grid.GetComponent<UIGrid>().Reposition();
        scrollBar.value = 0;

        // Hides whichever arrow would step past either end of the level table, so OnLeft and
        // OnRight stay in range.
        if (vip <= 0)
        {
            btnLeft.gameObject.SetActive(false);
            btnRight.gameObject.SetActive(true);
        }
        else if (vip >= StaticDatar.GetSingle().m_vip_list.Count - 1)
        {
            btnLeft.gameObject.SetActive(true);
            btnRight.gameObject.SetActive(false);
        }
        else
        {
            btnLeft.gameObject.SetActive(true);
            btnRight.gameObject.SetActive(true);
        }
    }


    public void OnLeft()
    {
        if (curIndex <= 0) { return; }
        curIndex--;
        UpdateView(curIndex);
    }

    public void OnRight()
    {
        if (curIndex >= StaticDatar.GetSingle().m_vip_list.Count - 1) { return; }
        curIndex++;
        UpdateView(curIndex);
    }

    void Update()
    {
        if (t >= 0)
        {
            if (open)
            {
                //打开
                t += Time.deltaTime * 5;
                // At 5 per second of deltaTime the tween lasts about 0.2 seconds; clamping to 1
                // lets the exact t == 1 check below fire.
                t = Mathf.Min(t, 1f);
                bg.height = (int)Mathf.Lerp(100, 520, t);
                root.localPosition = Vector3.Lerp(Vector3.zero, Vector3.up * 420, t);
                // The detail list is shown and built only when fully open, and t is then set to -1
                // to stop the tween.
                if (t == 1)
                {
                    DetailObject.SetActive(true);
                    UpdateView(curIndex);
                    t = -1;
                }
            }
            else
            {
                //关闭
                t = Mathf.Max(t, 0);
                // t is clamped before subtracting, so once it drops below zero the outer check
                // stops the tween; Lerp clamps a negative t, so that last frame lands on the
                // closed pose.
                t -= Time.deltaTime * 5;
                root.localPosition = Vector3.Lerp(Vector3.zero, Vector3.up * 420, t);
                bg.height = (int)Mathf.Lerp(100, 520, t);
                if (t == 0)
                {
                    t = -1;
                }
            }
        }
    }

}
