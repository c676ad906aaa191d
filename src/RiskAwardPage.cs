/*
 * Shows the star reward tiers of one story in a popup page. RefreshView lists every normal story
 * from RiskState in a scroll view and, when the page opens with a story id argument, scrolls to
 * that story. RefreshUI then fills in the title and text and builds one RiskAwardUnit per award
 * tier. A unit's click reaches ClaimB, which sends a claim request. OnStageAward then records the
 * claimed tier in the list shared with RiskState and redraws. Input is blocked from the claim
 * until the reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class RiskAwardPage : View {
    public ScrollViewHelper viewHelper;
    public UISprite icon;
    public UILabel title;
    public UILabel name;
    public UILabel des;
    public UIScrollBar bar;
    public UISprite light1;
    public UISprite light2;
    /// <summary>
    /// The story being shown. It is public because each RiskAwardUnit reads it back to look up the
    /// story's earned stars.
    /// </summary>
    public int storyId;
    public RiskAwardUnit m_unit;
    /// <summary>
    /// Star thresholds already claimed for the story. This is the same list object as in
    /// RiskState's story info, so additions here show up there.
    /// </summary>
    List<int> m_claim_list;
    List<RiskAwardUnit> m_unit_list = new List<RiskAwardUnit>();
    /// <summary>
    /// The tier being claimed, kept until OnStageAward adds it to the claimed list.
    /// </summary>
    int m_current_star;
    public float mc_guide_lenght;

    public override bool FullScreen {
        get {
            return false;
        }
    }
    public override void RefreshView() {
        int ss = 0;
        viewHelper.Data.Clear();
        // arg carries a story id when the page opens for a given story; without it, the previous
        // storyId is kept.
        if (!string.IsNullOrEmpty(arg)) {
            storyId = int.Parse(arg);
        }
		Debug.Log("storyId>>>>:"+storyId);

        
        light1.color = light2.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Green);
        light1.alpha = 0.6039216f;
        light2.alpha = 0.25490198f;
        Debug.Log("RiskState.Instance.isNormalMode>>>>:" + storyId);
        for (int i = 0; i < Single<RiskState>.Instance.m_normal_story_list.Count; i++)
           {
		int story_id = Single<RiskState>.Instance.m_normal_story_list[i];
                    // Remembers the list index of the shown story; if no story matches, ss stays
                    // 0.
                    if (story_id == storyId)
            {
                ss = i;
            }
            JDstory story = StaticDatar.GetSingle().m_story_dic.GetElement(story_id);
            viewHelper.Data.Add(story);
       }
        
        viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        // Scrolls to the story only when an argument was given, then clears arg so later refreshes
        // keep the current offset.
        if (!string.IsNullOrEmpty(arg))
        {
            viewHelper.SetIndex(ss);
            arg = string.Empty;
        }
		RefreshUI(storyId);
    }

	public void RefreshUI(int id) {
        // The scroll list is redrawn only when switching to another story.
        if (storyId != id) {
            storyId = id;
            viewHelper.RefreshView(true);
        }

        RiskMsgInfo info = Single<RiskState>.Instance.StroyInfos[id];
       
		m_claim_list = info.story.award;
        JDstory jd = StaticDatar.GetSingle().m_story_dic.GetElement(id);
        title.text = Localization.Get(4393,jd.index);
        bar.value = 0;
        name.text = jd.name;
        des.text = jd.desc;
      
        for (int i = 0; i < StaticDatar.GetSingle().m_story_dic[id].award.Count; i++) {//分级领奖
            story_award award = StaticDatar.GetSingle().m_story_dic[id].award[i];
            if (i == 0) {
                // Tier 0 uses the template unit itself. Later tiers are cloned from it once under
                // the same parent and reused after that.
                if (m_unit_list.Count == 0) {
                    m_unit_list.Add(m_unit);
                }
            }else {
                if (m_unit_list.Count <= i) {

                    GameObject go = Instantiate(m_unit.gameObject) as GameObject;
                    go.transform.parent = m_unit.transform.parent;
                    go.transform.localScale = m_unit.transform.localScale;
                    m_unit_list.Add(go.GetComponent<RiskAwardUnit>());
                }
            }
            UIButton menu_button = m_unit_list[i].GetComponentInChildren<UIButton>();
            // Units are laid out 120 units apart along x, starting at the template's position.
            m_unit_list[i].transform.localPosition = m_unit.transform.localPosition + new Vector3(120 * i, 0, 0);
            // Progress shown is capped at the tier's requirement. With 5 stars earned and a tier
            // needing 3, the unit gets 3 of 3.
            int star = Mathf.Min(Single<RiskState>.Instance.StroyInfos[storyId].Star, award.star);
            m_unit_list[i].SetStarInfo(this,  star, award.star, award.key,award.num);
            // A tier counts as claimed when its star requirement is in the claimed list; a null
            // list means nothing is claimed yet.
            if (m_claim_list != null)
            {
                if (m_claim_list.Contains(award.star))
                {
                    m_unit_list[i].SetClaim(true);
                }
                else {
                    m_unit_list[i].SetClaim(false);
                }
            }
            else
            {
                m_unit_list[i].SetClaim(false);
            }
        }
        AfterRefreshView();
    }
    public void BackB() {
        Single<GameCore.UIHandler>.Instance.ShowLastPage();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void ClaimB(int _star) {
        Debug.Log("ClaimB>>>>>>>>>>>");
        // Input stays blocked until OnStageAward unblocks it, unless the star check below fails.
        Blocker.Instance.Block = true;
        // The star count is checked again before the request. The server gets the cookie, the
        // story id and the tier's star value.
        if (Single<RiskState>.Instance.StroyInfos[storyId].Star >= _star) {
            m_current_star = _star;
           
            NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
            arg.AddParam("$id", (string)GameInfo.Cookie);
            arg.AddParam("id", storyId.ToString());
            arg.AddParam("star", _star.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_AWARD, arg, OnStageAward);
        }
        else
        {
            //提示需要星数才能领取
            Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageAwardStarLimit"), -1);
            Blocker.Instance.Block = false;
        }

    }

    public void OnJumpTo() {
		// Moves RiskState to this story and updates RiskPage's animation only when it differs from
		// the current story. It then opens RiskPage with the story id appended after '&'.
		if (storyId != Single<RiskState>.Instance.GetCurStoryId()) {
            Single<RiskState>.Instance.StepStoryById(storyId);
            (Single<UIHandler>.Instance.GetPageInfo("RiskPage").view as RiskPage).ChangeAniById(storyId);
        }
		Single<UIHandler>.Instance.ShowPage("RiskPage&"+storyId);
	}

    void OnStageAward(uint id, object msg) {
        NetMsg netMsg = msg as NetMsg;
        GameInfo.SyncUserDataAndShow(netMsg.cache,true, string.Empty);
        // A story with no claims yet gets a fresh list attached to its RiskState info, so the
        // claim outlives this page.
        if (m_claim_list == null) {
            RiskMsgInfo info = Single<RiskState>.Instance.StroyInfos[storyId];
            m_claim_list = new List<int>();
            info.story.award = m_claim_list;
        }
        m_claim_list.Add(m_current_star);
        RefreshUI(storyId);
        Blocker.Instance.Block = false;
    }
}
