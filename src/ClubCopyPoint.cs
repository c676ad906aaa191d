/*
 * Places one stage marker on the chapter map from the stage's grid coordinates and draws a dotted
 * path of PathNode dots back to the previous stage of the same story. Raid progress sets the
 * marker's fill and colour. SetInfo must be called with stage data before OnDetail does anything;
 * for the stage currently being fought it also starts the pulse and lantern animation that Update
 * plays. Tapping the marker opens the detail page, or shows the closed hours while the club copy
 * is closed.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using NetworkFrame;

public class ClubCopyPoint : Node
{
    /// <summary>
    /// These constants convert grid coordinates to local positions as cell * 150 - 500; for
    /// example, ui_x 4 gives x 100. The value 50 is the spacing between path dots and 10 is the
    /// extra offset of the dots along the path.
    /// </summary>
    const int off_x = -500;
    const int off_y = -500;
    const int distance = 50;
    const int off = 150;
    const int r = 10;
    public List<PathNode> states;
    public UISprite NodeSprite;
    public UILabel progress_val;
    public UISprite progress_sprite;
    public GameObject progress;
    JDclubRaidStage mStage;
    int curIndex;
    int pathCount;
    public Transform node;
    public UISprite challengeSprite;
    void Awake()
    {
    }
    private bool anim;
    private float t;
    private float st;

    void SetPos(JDclubRaidStage stage)
    {
        Trans.localPosition = new Vector3(stage.ui_x * off + off_x, stage.ui_y * off + off_y, Trans.localPosition.z);
        int preStageID = stage.limit[0];
        JDclubRaidStage pre_stage = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(preStageID);
        if (pre_stage != null && pre_stage.story == stage.story)
        {
            Vector3 dest = new Vector3(pre_stage.ui_x * off + off_x, pre_stage.ui_y * off + off_y, Trans.localPosition.z);
            // The path length is the gap minus 20. The dot count is that length divided by 50,
            // capped at states.Count, and the spacing is shared evenly; count - 1 dots are placed.
            // For example, a gap of 220 gives 200, so 4 steps of 50 and 3 dots at offsets 160, 110
            // and 60 along the direction to the previous stage.
            float distan = Vector3.Distance(Trans.localPosition, dest) - 20;
            Vector3 dir = (dest - Trans.localPosition);
            dir = dir.normalized;
            int _count = Math.Min((int)(distan / distance), states.Count);
            distan = distan / _count;
            pathCount = _count - 1;
            int _index = 0;
            for (; _index < pathCount; _index++)
            {
                states[_index].Trans.localPosition = dir * distan * (pathCount - _index) + r * dir;
                states[_index].Go.SetActive(true);
            }
            for (; _index < states.Count; _index++)
            {
                states[_index].Go.SetActive(false);
            }
        }
        else
        {
            for (int _index = 0; _index < states.Count; _index++)
            {
                states[_index].Go.SetActive(false);
            }
        }
    }

    public void SetInfo(JDclubRaidStage stage)
    {
        anim = false;
        node.localScale = Vector3.one;
        if (stage != null)
        {
            mStage = stage;
            SetPos(stage);
            RaidInfo info = UnionInfo.Instance.union.raid.GetElement(stage.story.ToString());
            if (info != null)
            {
                // The stage being fought with its boss alive shows damage dealt. For example,
                // total 10000 with 2500 left gives 0.75, shown as "75%", and the animation
                // restarts from zero. A stage the record has reached or passed shows 100% with the
                // challenge sprite. Anything else shows 0% and the closed state.
                if (info.gkid == stage.id && info.hp > 0)
                {
                    int total_hp = GameInfo.Instance.GetMonsterHP(stage.boss_list[0], 0);
                    challengeSprite.enabled = false;
                    float progress = (float)(total_hp - info.hp) / (float)total_hp;
                    progress_val.text = (int)(progress * 100) + "%";
                    progress_sprite.fillAmount = progress;
                    SetState(true);
                    t = 0;
                    st = 0;
                    curIndex = 0;
                    anim = true;
                    
                    return;
                }
                else if (info.gkid >= stage.id)
                {
                    challengeSprite.enabled = true;
                    progress_val.text = "100%";
                    progress_sprite.fillAmount = 1;
                    SetState(true);
                    return;
                }
            }
            challengeSprite.enabled = false;
            progress_val.text = "0%";
            progress_sprite.fillAmount = 0;
            SetState(false);
        }
    }

    /// <summary>
    /// Pulses the node's scale between 0.9 and 1.1 with sin(5·st). While path dots exist, it also
    /// advances the lantern index every 0.1 seconds.
    /// </summary>
    void Update()
    {
        if (anim)
        {
            st += Time.deltaTime;
            node.localScale = Vector3.one * (1 + 0.1f * Mathf.Sin(5 * st));
            if (pathCount > 0)
            {
                t += Time.deltaTime;

                if (t >= 0.1f)
                {
                    Utility.GetSingle().LanternAnim(states, pathCount, curIndex);
                    ++curIndex;
                    t = 0;
                }
            }
        }
    }

    /// <summary>
    /// Open tints the node white and enables every path dot's state sprite; closed tints it
    /// cyan-blue and disables them.
    /// </summary>
    public void SetState(bool open)
    {
        if (open)
        {
            NodeSprite.color = Color.white;
            for (int i = 0; i < states.Count; i++)
            {
                states[i].state.enabled = true;
            }
        }
        else
        {
            NodeSprite.color = new Color(0, 0.9f, 1);
            for (int i = 0; i < states.Count; i++)
            {
                states[i].state.enabled = false;
            }
        }
    }

    public void OnDetail()
    {
        if (mStage == null)
        {
            return;
        }
        // While the club copy is closed, the hours are shown in red as "RaidClose:00-RaidOpen:00"
        // instead of the page opening.
        if (UnionInfo.Instance.IsClubCopyClose)
        {
            UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4575, Utility.RedColor(UnionInfo.Instance.RaidClose + ":00-" + UnionInfo.Instance.RaidOpen + ":00")));
        }
        else
        {
            UIHandler.Instance.ShowPage("ClubCopyDetailPage&" + mStage.id);
        }
    }
}
