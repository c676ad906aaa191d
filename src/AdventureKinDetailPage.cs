/*
 * Drives the duel screen, which shows either a pending reward chest or the next round's opponents.
 * RefreshView picks between them through SwitchBox, using JDBox. In opponent mode the page asks
 * the server for the round's monster ids, places their models on one, two or three anchor points,
 * and lists the round's loot. The loaded flag blocks fighting and buff purchases until that reply
 * has arrived. Buying a buff asks the player to confirm the cost, records the buff on the server
 * and rebuilds the shared buff list. OnFight hands that list to the fight state, along with the
 * player's hero and the scaled monster heroes.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
public class AdventureKinDetailPage : View 
{
	public override bool FullScreen
	{
		get
		{
			return true;
		}
	}
	
	public UISprite flag;
	public UILabel lunci;
	
	public UIButton ResetBtn;
	
	public UIButton FightBtn;
	public List<BuffUnit> buffUnits;
	
	public GameObject right_root;
	
	public List<GameObject>m_show_avatars;
	
	List<GameObject> items = new List<GameObject>();
	GameObject R_model;
	
	NetworkFrame.BasePlayerInfo playerInfo;
	
	/// <summary>
	/// Input stays blocked until the server replies and the chest's open animation calls back. Only
	/// then is the returned user data applied and JDBox zeroed.
	/// </summary>
	public void OpenBox()
	{
		Blocker.Instance.Block = true;
		NetworkArgument parameters = new NetworkArgument();
		parameters.AddParam("$id",(string)GameInfo.Cookie);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BOX,parameters,delegate(uint msgId, object msg) {
			NetMsg retMsg = msg as NetMsg;
			boxunit.Open(delegate() {
				GameInfo.SyncUserDataAndShow(retMsg.cache,true);
				Single<AdventureKinData>.Instance.JDBox = 0;
				Blocker.Instance.Block = false;
			});
		});
	}
	
	public ScrollViewHelper viewHelper;
	
	public DifficultyUnitView diffUnit;
	
	
	public GameObject fightBtnEff;
	
	public List<UILabel> Names;
	
	public List<Transform> ThreePoints;
	public List<Transform> TwoPoints;
	public List<Transform> OnePoints;
	
	public UILabel ResetLabel;
	public UILabel coolDown;
	
	public UILabel vipLabel;
	
	public GameObject passAll;
	
	public GameObject btnEff;
	
	/// <summary>
	/// Cleared whenever the opponent view resets. Set to true once the monsters arrive, or straight
	/// away when every round is already cleared. OnFight and AddBuff do nothing while it is false.
	/// </summary>
	bool loaded = false;
	
	public void OnCLose()
	{
		Single<UIHandler>.Instance.ShowLastPage();
	}

	public void OnHelp()
	{
		GuidePage.ShowGuide(23);
	}
	
	public GameObject KinMode;
	public GameObject BoxMode;
	public Transform offset;
	GameObject box;
	void LoadScene()
	{
		World.GetSingle().SetMainCity(false);
		MonoSingle<BGSetting>.Instance.SetBG("jdzwbg");
		MainCamera.GetSingle().SetInfo(null,CameraMode.JDC);
		// The camera mode is set once now and set again in the timer callback.
		Single<TimerMgr>.Instance.Wait(1,delegate() 
		{
			MainCamera.GetSingle().SetInfo(null,CameraMode.JDC);
		});
	}
	
	private Menubar menuBar;
	/// <summary>
	/// Hides the right panel and the cooldown text, then creates a menu bar whose back action
	/// refreshes the event record before leaving.
	/// </summary>
	void Awake()
	{
		right_root.SetActive(false);
		this.coolDown.text = string.Empty;
		this.ResetLabel.text = Utility.YellowColor(Localization.Get(4551));
		
		GameObject go = Single<UIHandler>.Instance.CreateUnit("Menubar",typeof(Menubar),transform,1,this.Components).gameObject;
		menuBar = go.GetComponent<Menubar>();
		menuBar.SetBack(OnBack);
	}
	void OnBack()
	{
		AdvEventHelper.GetAdvEventRecord();
		Single<UIHandler>.Instance.ShowLastPage();
	}
	
	public override void RefreshView ()
	{
		
		// A nonzero JDBox means a chest from the last cleared round is waiting, so the chest view
		// is shown instead of the opponents.
		SwitchBox(Single<AdventureKinData>.Instance.JDBox>0);
		LoadScene();
	}

	public void OnEnable()
	{
		loaded = false;
	}
	public GameObject awardBaoXiang;
	public UILabel awardTip;
	KinBoxUnit boxunit;
	public void SwitchBox(bool hasbox)
	{
		if(hasbox)
		{
			BoxMode.SetActive(true);
			KinMode.SetActive(false);
			// The chest model is created only once, parented under the avatar bank and posed from
			// offset, then reused on later calls.
			if(box == null)
			{
				box = Single<UIHandler>.Instance.GetUnitInstance("KinBoxUnit");
				Transform t = box.transform;
				t.transform.parent = AvatarBank.GetSingle().transform;
				t.localScale = offset.localScale;
				t.localPosition = offset.localPosition;
				t.localRotation = offset.localRotation;
				
				boxunit = box.GetComponent<KinBoxUnit>();
			}
			// The chest's look comes from the last cleared round's rbox_name, shifted down by one
			// to start at zero.
			boxunit.Init(StaticDatar.GetSingle().m_juedou_dic.GetElement(Single<AdventureKinData>.Instance.PassJDID).rbox_name-1);
			box.SetActive(true);
			
			foreach(GameObject go in m_show_avatars)
			{
				AvatarBank.GetSingle().ReleaseGo(go);
			}
			m_show_avatars.Clear();
		}
		else
		{
			if(!Single<AdventureKinData>.Instance.isEnd)
			{
				int target = 0;
				// JDNum counts from one, so the scan starts at index JDNum-1 and stops at the
				// first round with a chest. For example, with JDNum 3 and the first chest at round
				// 5, t = 5-3+1 = 3 rounds, counting the current one.
				for(int i = Single<AdventureKinData>.Instance.JDNum-1;i<StaticDatar.GetSingle().m_juedou_list.Count;i++)
				{
					if(StaticDatar.GetSingle().m_juedou_list[i].rbox>0){
						target = StaticDatar.GetSingle().m_juedou_list[i].num;
						break;
					}
				}
				
				if(target>0){
					awardBaoXiang.SetActive(true);
					int t = target-Single<AdventureKinData>.Instance.JDNum+1;
					awardTip.text = Localization.Get(4970,t);
				}else{
					awardBaoXiang.SetActive(false);
				}
			}
			else
			{
				awardBaoXiang.SetActive(false);
			}
			
			
			
			BoxMode.SetActive(false);
			if(box!=null){
				box.SetActive(false);
			}
			KinMode.SetActive(true);
			
			loaded = false;
			playerInfo = null;
			vipLabel.text = string.Empty;
			List<int> elist = GameInfo.get_elist(GameInfo.UserInfo.EPos);
			
			
			
			RefreshBuffView();
			// When all rounds are cleared, the fight button is disabled and no monster request is
			// sent, so loaded has to be set here instead.
			if(Single<AdventureKinData>.Instance.PassJDNum>=StaticDatar.GetSingle().m_juedou_list.Count)
			{
				Utility.SetBtnState(this.FightBtn,false,default(Color),LABELCOLOR.NORMAL);
				
				passAll.SetActive(true);
				btnEff.SetActive(false);
				loaded = true;
			}
			else
			{
				Utility.SetBtnState(this.FightBtn,true,default(Color),LABELCOLOR.NORMAL);
				
				RefreshMonster();
				passAll.SetActive(false);
				
				btnEff.SetActive(true);
			}
		}
	}
	
	
	
	/// <summary>
	/// The server's monster ids are stored in jdOgre before they are drawn, and loaded turns true
	/// only inside this callback.
	/// </summary>
	void RefreshMonster()
	{
		NetworkArgument parameters = new NetworkArgument();
		parameters.AddParam("$id",(string)GameInfo.Cookie);
		
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_PLAYER,parameters,delegate(uint msgId, object msg) 
		{
			JDPlayerMsg retMsg = msg as JDPlayerMsg;
			GameInfo.UserInfo.record.jdOgre = retMsg.data;
			RefreshMonsterShow();
			loaded = true;
		});
	}
	
	public void RefreshMonsterShow()
	{
		MainCamera.GetSingle().SetInfo(null,CameraMode.JDC);
		foreach(GameObject go in m_show_avatars)
		{
			AvatarBank.GetSingle().ReleaseGo(go);
		}
		m_show_avatars.Clear();
		
		
		// The loot list holds the round's own items first, then the boss loot for each monster id.
		List<ItemModel> loot = BasicHelper.UnfoldItemModelList(Single<AdventureKinData>.Instance.JueDou.item);
		
		if( GameInfo.UserInfo.record.jdOgre.Count>0)
		{
			
			for(int v = 0;v<GameInfo.UserInfo.record.jdOgre.Count;v++){
				loot.AddRange(BasicHelper.UnfoldItemModelList(StaticDatar.GetSingle().m_bossLoot_dic.GetElement(GameInfo.UserInfo.record.jdOgre[v]).item));
			}
			
			List<Transform> points;
			
			// The anchor set is chosen by how many ids there are, and any count above two uses
			// ThreePoints.
			if(GameInfo.UserInfo.record.jdOgre.Count==1)
			{
				points = OnePoints;
			}
			else if(GameInfo.UserInfo.record.jdOgre.Count==2)
			{
				points = TwoPoints;
			}
			else
			{
				points = ThreePoints;
			}
			
			int index = 0;
			foreach(int i in GameInfo.UserInfo.record.jdOgre)
			{
				Debug.Log("GameInfo.UserInfo.record.jdOrge:"+i);
				// Ids of zero or below are skipped and take no anchor slot, because index only
				// moves forward for models that get drawn.
				if(i>0)
				{
					JDMonster temp = StaticDatar.G.m_Monster_dic[i];
					
					int model = temp.model;
					GameObject clone_avatar = AvatarBank.GetSingle().GetMonsetrModel(model,"Sprite",false,false,true);
					
					clone_avatar.SetActive(true);
					m_show_avatars.Add(clone_avatar);
					AvatarUnit au = clone_avatar.GetComponent<AvatarUnit>();
					au.Play("Idle");
					au.Ani["Idle"].speed = 1f;
					if(clone_avatar!=null)
					{
						JDmodel m = StaticDatar.G.m_model_dic[model];
						
						
						clone_avatar.transform.localScale = Vector3.one;
						clone_avatar.transform.localPosition = points[index].localPosition;
						
						clone_avatar.transform.localRotation = points[index].localRotation;
						// A positive jdOffset multiplies the anchor's scale; a zero or negative
						// value keeps the anchor's scale unchanged.
						if(m.jdOffset>0)
						{
							clone_avatar.transform.localScale = points[index].localScale*m.jdOffset;
						}
						else{
							clone_avatar.transform.localScale = points[index].localScale;
						}
						index++;
					}
				}
			}
		}
		
		// The scroll view is refilled from scratch and scrolled to its first item.
		viewHelper.Data.Clear();
		foreach(ItemModel item in loot)
		{
			viewHelper.Data.Add(item);
		}
		viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
	}
	
	public void OnDisable()
	{
		// AvatarBank can be null when the page is disabled, and in that case releasing the models
		// is skipped.
		if(AvatarBank.GetSingle()!=null)
		{
			foreach(GameObject go in m_show_avatars)
			{
				AvatarBank.GetSingle().ReleaseGo(go);
			}
		}
		m_show_avatars.Clear();
		
		
		MonoSingle<BGSetting>.Instance.HideBG();
	}
	/// <summary>
	/// Handles the reply to the fight request by copying the new buffs, cleared count and monster
	/// ids into the record before syncing the rest.
	/// </summary>
	void Fighting(uint msgId, object msg)
	{
		JDMsg retMsg = msg as JDMsg;
		
		GameInfo.UserInfo.record.jdBuff = retMsg.data.jdBuff;
		GameInfo.UserInfo.record.jdNum = retMsg.data.jdNum;
		GameInfo.UserInfo.record.jdOgre = retMsg.data.jdOgre;
		GameInfo.SyncUserDataAndGetResult(retMsg.cache,false);
	}
	
	public void OnFight()
	{
		if(!loaded){
			return;
		}
		// With no monster ids there is nothing to fight, so a notice dialog is shown instead.
		if(GameInfo.UserInfo.record.jdOgre.Count==0)
		{
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly,string.Empty,4152);
			return;
		}
		
		// All fight setup runs inside this callback, so it happens only after SyncAttInfo
		// completes.
		Single<GameInfo>.Instance.SyncAttInfo(delegate() {
			Single<FightState>.Instance.Scene = StaticDatar.G.m_base_dic["JDScene"].val;
			Single<FightState>.Instance.Map = StaticDatar.G.m_base_dic["JDMap"].val;
			Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
			Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
			
			Single<FightState>.Instance.buffer = Single<AdventureKinData>.Instance.buffer;
			
			Single<FightState>.Instance.RightHeroList = new List<R3HeroInfo>();
			
			foreach(int i in GameInfo.UserInfo.record.jdOgre)
			{
				if(i>0)
				{
					JDMonster boss = StaticDatar.G.m_Monster_dic[i];
					R3HeroInfo hero = new R3HeroInfo(boss,1,GameInfo.UserInfo.Level);
					
					List<List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>> atts = hero.GetAtts();
					
					// Monster stats are scaled by round offsets given in ten-thousandths: an
					// offset of 15000 turns a stat of 200 into 300.
					atts[(int)R3.Att.ATK_MAX][0] = (int)((int)atts[(int)R3.Att.ATK_MAX][0]*(Single<AdventureKinData>.Instance.JueDou.attack_offset/10000f));
					atts[(int)R3.Att.DEF][0] = (int)((int)atts[(int)R3.Att.DEF][0]*(Single<AdventureKinData>.Instance.JueDou.attack_offset/10000f));
					atts[(int)R3.Att.HP][0] = (int)((int)atts[(int)R3.Att.HP][0]*(Single<AdventureKinData>.Instance.JueDou.hp_offset/10000f));
					
					Single<FightState>.Instance.RightHeroList.Add(hero);
				}
			}
			
			
			NetworkArgument parameters = new NetworkArgument();
			parameters.AddParam("$id",(string)GameInfo.Cookie);
			// The fight starts without waiting for the server's reply, and Fighting updates the
			// record whenever that reply arrives.
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_START,parameters,Fighting);
			FightCenter.GetSingle().Play(FightType.JUEDOU);
		});
	}
	
	/// <summary>
	/// Buys buff slot i for the current round: 0 is attack, 1 defense and 2 HP. It stops early if
	/// the page hasn't loaded, the slot is already bought, every round is cleared or the player
	/// can't pay. After the player confirms, the server records the purchase, the slot is added to
	/// jdBuff locally and the buff view is rebuilt.
	/// </summary>
	private void AddBuff(int i)
	{
		if(!loaded){
			return;
		}
		if(GameInfo.UserInfo.record.jdBuff.Contains(i))
			return;
		if(Single<AdventureKinData>.Instance.PassJDNum>=StaticDatar.GetSingle().m_juedou_list.Count)
			return;
		if(!GameInfo.CheckResource((CostResourceType)Single<AdventureKinData>.Instance.JueDou.buff[i].item,Single<AdventureKinData>.Instance.JueDou.buff[i].num))
			return;
		ItemModel clostItem =  GameInfo.GetItemModeById(Single<AdventureKinData>.Instance.JueDou.buff[i].item,-1);
		// The dialog text joins the message, the cost icon, the amount and the buff description,
		// separated by '&'.
		Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel,string.Empty,Localization.Get(4181)+"&"+clostItem.IconName+"&"+Single<AdventureKinData>.Instance.JueDou.buff[i].num+"&"+Single<AdventureKinData>.Instance.JueDou.buff[i].des,delegate(string s) {
			if(s.Equals("confirm"))
			{
				NetworkArgument parameters = new NetworkArgument();
				parameters.AddParam("$id",(string)GameInfo.Cookie);
				parameters.AddParam("i",i);
				NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BUFF,parameters,delegate(uint msgId, object msg) {
					NetMsg retMsg = msg as NetMsg;
					GameInfo.SyncUserDataAndGetResult(retMsg.cache,false);
					GameInfo.UserInfo.record.jdBuff.Add(i);
					Single<UIHandler>.Instance.ShowPopView(Single<AdventureKinData>.Instance.JueDou.buff[i].des);
					RefreshBuffView();
				});
			}
		});
	}
	
	
	
	/// <summary>
	/// Rebuilds the shared buff list from jdBuff for slots 0 to 2 and shows the round label as next
	/// round over total, for example 3/10. It then fills each buff widget. With open set to false,
	/// the widgets are disabled instead of showing which buffs are selected.
	/// </summary>
	void RefreshBuffView(bool open = true)
	{
		Single<AdventureKinData>.Instance.buffer.Clear();
		for(int i=0 ;i<3;i++)
		{
			if(GameInfo.UserInfo.record.jdBuff.Contains(i))
			{
				ButffInfoItem item = new ButffInfoItem(Single<AdventureKinData>.Instance.JueDou.buff[i]);
				Single<AdventureKinData>.Instance.buffer.Add(item);
			}
		}
		lunci.text = Single<AdventureKinData>.Instance.JDNum+"/"+StaticDatar.GetSingle().m_juedou_list.Count;
		// Widget i reads buff[i] of the current round, so the number of widgets can't exceed the
		// number of buffs that round defines.
		for(int i = 0;i<buffUnits.Count;i++)
		{
			if(Single<AdventureKinData>.Instance.JueDou!=null)
				buffUnits[i].SetInfo(Single<AdventureKinData>.Instance.JueDou.buff[i]);
			else
			{
				Debug.Log("JUeDOuId"+Single<AdventureKinData>.Instance.JDID);
			}
			if(open)
				buffUnits[i].Select(GameInfo.UserInfo.record.jdBuff);
			else
			{
				buffUnits[i].SetDisable();
			}
		}
	}
	
	public void AddAttackBuff()
	{
		AddBuff(0);
	}
	
	public void AddDefenseBuff()
	{
		AddBuff(1);
	}
	
	public void AddHPBuff()
	{	
		AddBuff(2);
	}
}
