/*
 * Shows the detail popup for one risk stage and runs its challenge, sweep and reset actions.
 * SetInfo fills the labels, star goals and drop items from a JDstage. RefreshNum then reads this
 * stage's used-attempt count from GameInfo.UserInfo.record.stage. Each button checks its limits
 * and resources locally, then sends a network request. Its callback (OnFast, OnChanllenge,
 * OnReset) syncs user data from the reply and updates the local record. The single- or multi-sweep
 * choice lives in the shared RiskState.FastNum. FastB, ResetB, FastNumB and CloseB do nothing
 * unless m_status is NORMAL.
 */
using System;
using GameCore;
using NetworkFrame;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class RiskDetailPage : View
{
	/// <summary>
	/// Interaction state of the page. OnFast sets FASIING and Free sets NORMAL again; FadeOutDel
	/// turns FINISH back to NORMAL.
	/// </summary>
	public enum Stage
	{
		NORMAL,
		FASIING,
		FINISH,
	}

	private Stage m_status = Stage.NORMAL;

	private JDstage m_stage;
	public List<StarStateUnit> starStates;

	public UILabel coin_label;
	public UILabel exp_label;

	public UILabel m_title;
	public UILabel m_num_label;
	public UILabel m_cost_label;

	public Transform m_item_root;
	/// <summary>
	/// Attempts already used on m_stage, read from the user record by RefreshNum and compared
	/// against m_stage.dnum by the buttons.
	/// </summary>
	private int m_current_num;

	/// <summary>
	/// Pool of drop item views under m_item_root; SetInfo grows it on demand, reuses it and hides
	/// the surplus.
	/// </summary>
	private List<ItemView> m_item_list = new List<ItemView>();

	public GameObject m_bar_go;
	/// <summary>
	/// Local positions of the toggle knob: pos1 for single sweep, pos2 for multi sweep. The two
	/// colors mark which label is active.
	/// </summary>
	public Vector3 m_bar_pos1;
	public Vector3 m_bar_pos2;
	public Color m_bar_normal_color;
	public Color m_bar_dis_color;
	public UILabel m_bar_label1;
	public UILabel m_bar_label2;

	public GameObject raid_root;
	public RiskFastPage fast_page;
	public UIAnimController fade_in_ani;
	public UIAnimController fade_out_ani;

	private int m_star_num;

	public UIPanel m_normal_panel;
	public UIPanel m_award_panel;
	public UIPanel fastPanel;
	/// <summary>
	/// First VIP id whose SaoDang exceeds 1, filled in by RefreshView; it stays 1 if no entry
	/// qualifies.
	/// </summary>
	int m_mul_saodang_begin_vip = 1;

	public override bool FullScreen
	{
		get { return false; }
	}

	/// <summary>
	/// Places the toggle knob without animation to match the FastNum kept in RiskState, so the page
	/// reopens in the last chosen sweep mode.
	/// </summary>
	void Start()
	{
		if (Single<RiskState>.Instance.FastNum == 1)
		{
			m_bar_go.transform.localPosition = this.m_bar_pos1;
			m_bar_label2.color = m_bar_dis_color;
			m_bar_label1.color = m_bar_normal_color;
		}
		else
		{
			m_bar_go.transform.localPosition = this.m_bar_pos2;
			m_bar_label1.color = m_bar_dis_color;
			m_bar_label2.color = m_bar_normal_color;
		}
	}

	void Update()
	{

	}

	void OnEnable()
	{

	}

	public override void RefreshView()
	{
		base.RefreshView();
		Single<FightState>.Instance.currentFightType = FightType.STORY;

		// Scans the VIP table in list order; the break keeps the first entry allowing more than
		// one sweep.
		for (int i = 0; i < StaticDatar.G.m_vip_list.Count; i++)
		{
			if (StaticDatar.G.m_vip_list[i].SaoDang > 1)
			{
				m_mul_saodang_begin_vip = StaticDatar.G.m_vip_list[i].id;
				break;
			}
		}

		Single<GuideCenter>.Instance.CheckPoint("EndAni");
	}

	/// <summary>
	/// Must run before any button handler, because they all read m_stage and m_current_num. It also
	/// resets m_status to NORMAL.
	/// </summary>
	public void SetInfo(JDstage _stage, int _star_num)
	{
		m_status = Stage.NORMAL;
		m_stage = _stage;
		m_star_num = _star_num;
		m_title.text = m_stage.name;
		coin_label.text = m_stage.gb.ToString();
		exp_label.text = m_stage.exp.ToString();

		// Star rows read _stage.star in reverse: with three rows, row 0 reads star[2] and row 2
		// reads star[0]. Row 0 shows the plain clear goal. The other rows split the value into
		// minutes and seconds, e.g. 150 gives 2 and 30.
		for (int i = 0; i < starStates.Count; i++)
		{
			int time = _stage.star[starStates.Count - i - 1] / 60;
			int sec = _stage.star[starStates.Count - i - 1] % 60;
			string text = string.Empty;

			if (i == 0)
			{
				text = StaticDataMgr.GetStr("TongGuoGuanKa");
			}
			else
			{
				text = StaticDataMgr.GetStr("PveMubiao", Utility.num_to_str2(time), Utility.num_to_str2(sec));
			}

			starStates[i].SetInfo(i + 1, text);
		}

		// Shows power[0], the challenge cost; a sweep is charged power[1] per run in FastB.
		m_cost_label.text = m_stage.power[0].ToString();

		List<ItemModel> item_list = BasicHelper.UnfoldItemModelList(_stage.item, true);
		for (int i = 0; i < item_list.Count; i++)
		{
			// A view is created only when the pool is too short. It is placed 92 units right per
			// index and made drag-scrollable; reused views keep their earlier position.
			if (this.m_item_list.Count <= i)
			{
				GameObject temp_item = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
				temp_item.transform.parent = m_item_root;
				temp_item.transform.localScale = Vector3.one;
				temp_item.transform.localPosition = new Vector3(i * 92, 0, 0);
				temp_item.AddComponent<UIDragScrollView>();
				ItemView temp_script = temp_item.GetComponent<ItemView>();
				temp_script.CanOperate = false;
				m_item_list.Add(temp_script);
			}

			m_item_list[i].Initialize(item_list[i]);
			m_item_list[i].gameObject.SetActive(true);
		}

		for (int i = item_list.Count; i < m_item_list.Count; i++)
		{
			m_item_list[i].gameObject.SetActive(false);
		}

		RefreshNum();
	}

	/// <summary>
	/// Record entries are int lists with the stage id at index 0 and the used count at index 1.
	/// With no matching entry the count stays 0, and if several match, the last one wins.
	/// </summary>
	private void RefreshNum()
	{
		m_current_num = 0;
		for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
		{
			if (GameInfo.UserInfo.record.stage[i][0] == m_stage.id)
			{
				m_current_num = GameInfo.UserInfo.record.stage[i][1];
			}
		}

		// The remaining count turns red once it reaches zero or below.
		if (m_stage.dnum - m_current_num <= 0)
		{
			m_num_label.text = Utility.RedColor((m_stage.dnum - m_current_num).ToString()) + "/" + m_stage.dnum;
		}
		else
		{
			m_num_label.text = (m_stage.dnum - m_current_num) + "/" + m_stage.dnum;
		}

		// Multi-sweep count is the remaining attempts capped at 10, falling back to min(dnum, 10)
		// when under 2. With dnum 20 and 3 used: min(17, 10) = 10. With dnum 5 and 4 used: 1 < 2,
		// so the label shows x5.
		int max_fast_num = Mathf.Min(m_stage.dnum - m_current_num, 10);

		if (max_fast_num < 2)
		{
			max_fast_num = Mathf.Min(m_stage.dnum, 10);
		}

		m_bar_label2.text = "x" + max_fast_num;
	}

	/// <summary>
	/// Sweep button. It needs NORMAL status and three stars. In multi mode it recomputes the count
	/// exactly as RefreshNum does, then checks attempts, power and VIP before sending the request.
	/// </summary>
	public void FastB()
	{
		if (m_status != Stage.NORMAL)
		{
			return;
		}

		if (m_star_num < 3)
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageFastStarLimit"));
			return;
		}

		if (Single<RiskState>.Instance.FastNum > 1)
		{
			int max_fast_num = Mathf.Min(m_stage.dnum - m_current_num, 10);

			if (max_fast_num < 2)
			{
				max_fast_num = Mathf.Min(m_stage.dnum, 10);
			}

			Single<RiskState>.Instance.FastNum = max_fast_num;
		}

		// The fallback count can exceed what is left and be refused here, e.g. 4 of 5 used with
		// count 5 gives 9 > 5.
		if ((m_current_num + Single<RiskState>.Instance.FastNum) > m_stage.dnum)
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageNumLimit"));
			return;
		}

		// Power needed is power[1] times the run count; on a failed check the method just returns.
		if (!GameInfo.CheckResource(CostResourceType.Power, m_stage.power[1] * Single<RiskState>.Instance.FastNum))
		{
			return;
		}

		// The VIP threshold only applies to multi sweeps.
		if (Single<RiskState>.Instance.FastNum > 1)
		{
			if (!GameInfo.CheckResource(CostResourceType.VIP, m_mul_saodang_begin_vip))
			{
				return;
			}
		}

		NetworkArgument argu = new NetworkArgument();
		argu.AddParam("$id", (string)(GameInfo.Cookie));
		argu.AddParam("id", m_stage.id.ToString());
		argu.AddParam("num", Single<RiskState>.Instance.FastNum.ToString());
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_FAST, argu, OnFast);
	}

	private void FastOpenDel(GameObject _go)
	{
		_go.GetComponent<RiskFastPage>().SetInfo(Single<RiskState>.Instance.CurrentFastData);
	}

	/// <summary>
	/// Challenge button. It checks attempts and power[0], and sends the request only from the
	/// SyncAttInfo callback, so it goes out after attributes are synced. m_status is not checked
	/// here but in OnChanllenge.
	/// </summary>
	public void Chanllenge()
	{
		if (m_current_num >= m_stage.dnum)
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageNumLimit"));
			return;
		}

		if (!GameInfo.CheckResource(CostResourceType.Power, m_stage.power[0]))
		{
			return;
		}

		Single<GameInfo>.Instance.SyncAttInfo(delegate
		{
			NetworkArgument argu = new NetworkArgument();
			argu.AddParam("$id", (string)(GameInfo.Cookie));
			argu.AddParam("id", m_stage.id.ToString());
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, argu, OnChanllenge);
		});

	}

	/// <summary>
	/// Sweep reply handling. It stores the RiskMsgStageFast in RiskState and syncs user data from
	/// its cache. It then shows the results on fast_page, directly if raid_root is already active,
	/// otherwise after the fade-in animation. Finally it blocks the buttons and adds the runs to
	/// this stage's record.
	/// </summary>
	private void OnFast(uint id, object msg)
	{
		fast_page.fix_bug = false;
		// Disabling the SpringPanel stops any spring motion still running on fastPanel.
		SpringPanel sp = fastPanel.GetComponent<SpringPanel>();
		if (sp != null)
		{
			sp.enabled = false;
		}

		Single<RiskState>.Instance.CurrentFastData = msg as RiskMsgStageFast;
		GameInfo.SyncUserDataAndGetResult(Single<RiskState>.Instance.CurrentFastData.cache, false, false, true);
		fast_page.Ready();

		if (raid_root.activeSelf)
		{
			FadeInDel();
		}
		else
		{
			fade_in_ani.Play(FadeInDel);
		}

		// Buttons stay blocked from here until Free sets NORMAL again.
		m_status = Stage.FASIING;

		bool has_find = false;

		for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
		{
			if (GameInfo.UserInfo.record.stage[i][0] == m_stage.id)
			{
				// Adds data.Count, the number of runs in the reply, rather than FastNum.
				GameInfo.UserInfo.record.stage[i][1] += Single<RiskState>.Instance.CurrentFastData.data.Count;
				has_find = true;
			}
		}

		// No record entry for this stage yet, so one is added as [stage id, run count].
		if (!has_find)
		{
			List<int> temp_info = new List<int>();
			temp_info.Add(m_stage.id);
			temp_info.Add(Single<RiskState>.Instance.CurrentFastData.data.Count);
			GameInfo.UserInfo.record.stage.Add(temp_info);
		}

		// Recomputes remaining attempts and the multi-sweep label from the updated record.
		RefreshNum();
	}

	/// <summary>
	/// Challenge reply handling. It fills FightState for the stage: scene, map, one self hero, and
	/// star goals taken from the static stage table. It also sets the goblin fields, hides this
	/// page, starts a story fight and syncs user data from the reply cache.
	/// </summary>
	private void OnChanllenge(uint id, object msg)
	{
		if (m_status != Stage.NORMAL)
		{
			return;
		}

		RiskMsgChanllenge risk_msg = msg as RiskMsgChanllenge;

		Single<RiskState>.Instance.CurrentStageID = m_stage.id;
		Single<FightState>.Instance.Scene = m_stage.scene;
		Single<FightState>.Instance.Map = m_stage.map;
		Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();

		Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
       
		Single<FightState>.Instance.starList = StaticDatar.GetSingle().m_stage_dic[Single<RiskState>.Instance.CurrentStageID].star;

		// A goblin value of 0 means none, and 2 sets GoblinIsZs. During a forced guide GoblinId is
		// 0, while GuideGblId still receives the boss.
		if (risk_msg.data.goblin > 0)
		{
			Single<FightState>.Instance.GoblinIsZs = risk_msg.data.goblin == 2;
			Single<FightState>.Instance.GuideGblId = StaticDatar.G.m_goblin_dic[risk_msg.data.goblin].boss;

			if (Single<GuideCenter>.Instance.IsInForceGuide)
			{
				Single<FightState>.Instance.GoblinId = 0;
			}
			else
			{
				Single<FightState>.Instance.GoblinId = StaticDatar.G.m_goblin_dic[risk_msg.data.goblin].boss;
			}
		}
		else
		{
			Single<FightState>.Instance.GoblinId = 0;
		}

		raid_root.SetActive(false);

		m_normal_panel.transform.localPosition = Vector3.zero;

		Single<UIHandler>.Instance.HidePage("RiskDetailPage");

		FightCenter.GetSingle().Play(FightType.STORY, 0.0f);

		GameInfo.SyncUserDataAndGetResult(risk_msg.cache, false, false, true);
	}

	/// <summary>
	/// Reset button. It refuses when nothing is used or the reset cap is reached. If the VIP level
	/// allows a reset and diamonds cover the cost, it opens a confirm dialog showing the cost and
	/// resets left (VIP total minus record index 2). Otherwise it shows a cost message, or runs the
	/// VIP check for one level above GetResetNumVip.
	/// </summary>
	public void ResetB()
	{
		if (m_status != Stage.NORMAL)
		{
			return;
		}

		if (m_current_num == 0)
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("UnNeedReset"));
			return;
		}

		if (Single<RiskState>.Instance.IsResetMax(m_stage.id))
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageResetNumMax"));
			return;
		}

		if (Single<RiskState>.Instance.IsCanReset(m_stage.id, GameInfo.UserInfo.Vip))
		{
			int cost_diamon = Single<RiskState>.Instance.GetStageResetCost(m_stage.id);

			if (GameInfo.UserInfo.Diamond >= cost_diamon)
			{
				int rt_num = 0;

				for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
				{
					if (GameInfo.UserInfo.record.stage[i][0] == m_stage.id)
					{
						rt_num = GameInfo.UserInfo.record.stage[i][2];
					}
				}

				if (GameInfo.UserInfo.Diamond >= cost_diamon)
				{
					Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, StaticDataMgr.GetStr("StageResetTiper") + "&10001&" + Utility.YellowColor(cost_diamon.ToString()) + "&" + StaticDataMgr.GetStr("StageResetTiper1") + "&" + StaticDataMgr.GetStr("StageResetTiper2", Single<RiskState>.Instance.GetStageResetTotal(GameInfo.UserInfo.Vip) - rt_num), ResetDailogDel);
				}
				else
				{
					Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, StaticDataMgr.GetStr("StageResetTiper") + "&10001&" + Utility.RedColor(cost_diamon.ToString()) + "&" + StaticDataMgr.GetStr("StageResetTiper1") + "&" + StaticDataMgr.GetStr("StageResetTiper2", Single<RiskState>.Instance.GetStageResetTotal(GameInfo.UserInfo.Vip) - rt_num), ResetDailogDel);
				}
			}
			else
			{
				Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageResetCostLimit"));
			}
		}
		else
		{
			int lv = Single<RiskState>.Instance.GetResetNumVip(m_stage.id);
			Debug.Log(lv + " " + GameInfo.UserInfo.Vip);
			GameInfo.CheckResource(CostResourceType.VIP, lv + 1);
		}
	}

	/// <summary>
	/// Only the "confirm" answer sends the reset request; any other answer does nothing.
	/// </summary>
	private void ResetDailogDel(string _info)
	{
		if (_info == "confirm")
		{
			NetworkArgument argu = new NetworkArgument();
			argu.AddParam("$id", (string)(GameInfo.Cookie));
			argu.AddParam("id", m_stage.id.ToString());
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_RESET, argu, OnReset);
		}
	}

	/// <summary>
	/// Counts one more reset in RiskState, clears the stage there, then redraws the labels from the
	/// record.
	/// </summary>
	private void OnReset(uint id, object msg)
	{
		NetMsg net_msg = msg as NetMsg;
		GameInfo.SyncUserDataAndGetResult(net_msg.cache, false, false, true);
		Single<RiskState>.Instance.AddStageResetNum(m_stage.id);
		Single<RiskState>.Instance.ResetStage(m_stage.id);
		RefreshNum();
	}

	void OnDisable()
	{

	}

	/// <summary>
	/// Toggles between single and multi sweep. Going to multi needs the VIP threshold and uses the
	/// same capped count as RefreshNum. The knob slides in local space over 0.3 seconds and the
	/// label colors swap.
	/// </summary>
	public void FastNumB()
	{
		if (m_status != Stage.NORMAL)
		{
			return;
		}

		if (Single<RiskState>.Instance.FastNum == 1)
		{
			if (GameInfo.CheckResource(CostResourceType.VIP, m_mul_saodang_begin_vip))
			{
				int max_fast_num = Mathf.Min(m_stage.dnum - m_current_num, 10);

				if (max_fast_num < 2)
				{
					max_fast_num = Mathf.Min(m_stage.dnum, 10);
				}

				Single<RiskState>.Instance.FastNum = max_fast_num;
				iTween.MoveTo(m_bar_go, iTween.Hash("position", m_bar_pos2, "time", 0.3f, "islocal", true));
				m_bar_label1.color = m_bar_dis_color;
				m_bar_label2.color = m_bar_normal_color;
			}
		}
		else
		{
			Single<RiskState>.Instance.FastNum = 1;
			iTween.MoveTo(m_bar_go, iTween.Hash("position", m_bar_pos1, "time", 0.3f, "islocal", true));
			m_bar_label2.color = m_bar_dis_color;
			m_bar_label1.color = m_bar_normal_color;
		}
	}

	/// <summary>
	/// Returns the page to NORMAL. It runs a pending level-up guide check, or the new-open check
	/// only on a first challenge, then clears isFirstChallenge.
	/// </summary>
	public void Free()
	{
		m_status = Stage.NORMAL;

		if (Single<GuideCenter>.Instance.cacheLevelUp > 0)
		{
			Single<GuideCenter>.Instance.CheckLevelUp();
		}
		else
		{
			if (Single<RiskState>.Instance.isFirstChallenge)
			{
				Single<GuideCenter>.Instance.CheckNewOpen();
			}
		}

		Single<RiskState>.Instance.isFirstChallenge = false;
	}

	/// <summary>
	/// FadeOutDel runs once the fade-out animation ends.
	/// </summary>
	public void CloseDetailB()
	{
		fade_out_ani.Play(FadeOutDel);
	}

	/// <summary>
	/// Ignored while busy. Like OnChanllenge, it hides raid_root and recenters the normal panel
	/// before going back to the previous page.
	/// </summary>
	public void CloseB()
	{
		if (m_status != Stage.NORMAL)
		{
			return;
		}

		raid_root.SetActive(false);
		m_normal_panel.transform.localPosition = Vector3.zero;
		Single<UIHandler>.Instance.ShowLastPage();
	}

	/// <summary>
	/// Fills fast_page with the sweep result stored by OnFast.
	/// </summary>
	private void FadeInDel()
	{
		fast_page.SetInfo(Single<RiskState>.Instance.CurrentFastData);
	}

	public void FadeOutDel()
	{
		switch (m_status)
		{
			case Stage.NORMAL:
				break;
			case Stage.FASIING:
				break;
			case Stage.FINISH:
				m_status = Stage.NORMAL;
				break;
		}
	}
}
