/*
 * Runs the paid prize wheel. RefreshView binds the slots and the two purchase options and shows
 * the Spin value, capped at 100. A purchase first checks diamonds and asks for confirmation, then
 * sends the request. The reply's values go into targets, and PlayTurntable starts the animation.
 * Update steps the light around the wheel, and GetAwardItem stops on each target in turn, collects
 * that slot's item and restarts until the queue is empty. At the end the screen is unblocked and
 * the server result is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class DyTurntableUnit : View{
	
	public Transform root;
	public UILabel leftBtnLabel;
	public UILabel leftCostLabel;
	
	
	public UILabel rightBtnLabel;
	public UILabel rightCostLabel;
	
	public UILabel rpval;
	public UISprite rpprogress;
	public GameObject rproot;
	
	public GameObject RpEff;
	
	public DyTurntableAward awards;
	
	List<DyTurntableSlot> slots = new List<DyTurntableSlot>();
	List<int> targets = new List<int>();
	
	NetworkFrame.TuranTableMsg netMsg;

	float totalTime;
	
	int curIndex;
	int target = -1;

	float t;
	float endTime = 1.6f;
	
	bool play = false;

	List<ItemModel> award_list = new List<ItemModel>();

	private void Init()
	{
		// Slots come from the active children of root in hierarchy order. Position i then receives
		// table entry i and index i.
		DyTurntableSlot[] tableSlot = root.GetComponentsInChildren<DyTurntableSlot>(false);
		for (int i = 0; i < tableSlot.Length; i++)
		{
			slots.Add(tableSlot[i]);
		}
	}

	void Awake()
	{
		awards.Go.SetActive(false);
		rproot.SetActive(true);
	}

	public override void RefreshView ()
	{
		if(slots.Count == 0)
			Init();

		play = false;
		for (int i = 0; i < StaticDatar.GetSingle().m_SpinWin_list.Count; i++)
		{
			slots[i].SetInfo(StaticDatar.GetSingle().m_SpinWin_list[i].id, i);
		}
		leftCostLabel.text = StaticDatar.GetSingle().m_SpinWinCost_list[0].num.ToString();
		rightCostLabel.text = StaticDatar.GetSingle().m_SpinWinCost_list[1].num.ToString();
		
		leftBtnLabel.text = StaticDatar.GetSingle().m_SpinWinCost_list[0].des;
		rightBtnLabel.text = StaticDatar.GetSingle().m_SpinWinCost_list[1].des;
		
		// For example, a Spin of 130 shows 100, fills the bar and turns the effect on.
		int val = Mathf.Min(100, GameInfo.UserInfo.Spin);
		rpval.text = val.ToString();
		rpprogress.fillAmount = val / 100f;
		
		if(val >= 100)
		{
			RpEff.SetActive(true);
		}
		else
			RpEff.SetActive(false);
	}
	
	public void buy(int index)
	{
		if(!GameInfo.CheckResource(CostResourceType.Diamond, StaticDatar.GetSingle().m_SpinWinCost_list[index].num))
			return;
		
		UserCheckControl.Check(Localization.Get("useDiamodTurntable", StaticDatar.GetSingle().m_SpinWinCost_list[index].num, StaticDatar.GetSingle().m_SpinWinCost_list[index].des), "TurntableCheck"+Utility.UIDTag,()=>{
			NetworkArgument arg = new NetworkArgument();
			arg.AddParam("$id", GameInfo.Cookie);
			arg.AddParam("num", StaticDatar.GetSingle().m_SpinWinCost_list[index].id);
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SPIN_SUBMIT, arg, (msgId, msg) =>{
				netMsg = msg as NetworkFrame.TuranTableMsg;
				GameInfo.SyncUserDataAndGetResult(netMsg.cache, false,false, true);
				targets = netMsg.data;
				if(targets.Count > 0)   PlayTurntable();
				return;
			});
		});
	}
	
	public void PlayTurntable()
	{
		award_list.Clear();
		
		Blocker.Instance.Block = true;
		totalTime = 0;
		t = 0;
		if(targets.Count > 0) 
		{
			// The modulo maps any value from the reply onto one of the 12 positions, so 14 becomes
			// slot 2.
			target = targets[0]%12;
			targets.RemoveAt(0);
		}
		
		// This check runs after the first target was removed, so the 0.9 second phase applies only
		// when at least two more targets remain.
		if(targets.Count > 1)
		{
			endTime = 0.9f;
		}
		else
		{
			endTime = 1f;
		}
		
		awards.Init(null);
		
		play = true;
		awards.Go.SetActive(true);
		rproot.SetActive(false);
	}
	
	void Update()
	{
		if(!play) return;
		totalTime += Time.deltaTime;

		if(totalTime >= endTime) totalTime = endTime;
		// f rises to 3 at half a second and then falls, so stepping runs up to four times the base
		// rate. Once totalTime is clamped, f stays fixed: about 1.93 times the base rate with
		// endTime 0.9, and exactly the base rate with endTime 1.
		float f = 3* Mathf.Sin(totalTime * Mathf.PI);

		t += Time.deltaTime * (1 + f);
		// The light advances one slot each time t passes 0.1, which is ten steps per second at the
		// base rate.
		if(t > 0.1f)
		{
			t = 0;
			curIndex = (curIndex + 1) % 12;
			
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].UpdateState(curIndex);
				SoundMgr.GetSingle().play_long_se("dzp-zhuan");
			}
			
			// The wheel stops only after the speed phase ends and the light then reaches the
			// target, so it can travel up to one more full turn.
			if(totalTime >= endTime && curIndex == target)
			{
				GetAwardItem();
			}
		}
	}
	
	public void OnHelp()
	{
		GuidePage.ShowGuide(34);
	}
	
	void GetAwardItem()
	{
		play = false;
		SoundMgr.GetSingle().play_se("dzp-xuanzhong");
		if(targets.Count > 0)
		{
			// While more targets are queued, the won item is recorded and the next target is
			// taken. The panel updates after half a second and spinning resumes after one second.
			// totalTime is not reset, so every later stop runs at the end speed.
			slots[target].ShakeAlpha();
			
			award_list.Add(slots[target].im);
			target = targets[0]%12;
			targets.RemoveAt(0);
			
			Single<TimerMgr>.Instance.Wait(0.5f, ()=>{ awards.Init(award_list); });
			
			Single<TimerMgr>.Instance.Wait(1, ()=>{ play = true; });
		}
		else
		{
			
			slots[target].ShakeAlpha();
			// award_list is empty here after a single spin, so only multi-spin runs fill the
			// panel. In both cases ShowResult runs one second later.
			if(award_list.Count > 0)
			{
				award_list.Add(slots[target].im);
				Single<TimerMgr>.Instance.Wait(0.5f, ()=>{ awards.Init(award_list); });
			}
			
			Single<TimerMgr>.Instance.Wait(1f, ()=>{ 
				Blocker.Instance.Block = false;
				awards.Go.SetActive(false);
				rproot.SetActive(true);	
				if(netMsg != null)
					GameInfo.ShowResult(netMsg.cache);
			});
		}
	}

	public void OnBuyOne()
	{
		buy(0);
	}
	public void OnBuySome()
	{
		buy(1);
	}

}
