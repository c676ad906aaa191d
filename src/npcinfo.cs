/*
 * Controls a townsperson model. SetInfo must run first: it loads the NPC record by model ID and
 * splits its topic text into lines. In the lobby (not a UI model), LateUpdate fades the NPC by
 * camera distance. On first becoming visible it borrows a pooled name board, shows its renderers
 * and starts two TimerMgr loops keyed by the model ID: one speaks a random topic, the other walks
 * between named LobbyConfig waypoints. Hiding or disabling cancels both loops by the same keys. A
 * UI model speaks only through OnClick, which also adds a gesture animation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class NPCInfo : MonoBehaviour
{
	public List<SkinnedMeshRenderer>renders = new List<SkinnedMeshRenderer>();
	private JDNPCList _npc;
	private NPCDialog dialog;
	private UIModel mModel;
	private Vector3 offset = new Vector3 (0, 610, -400);
	private bool isUIModel;
	private bool showNameBoard;
	private NameBord board;
	public enum NPCSTATE{
		MOVE,
		IDLE
	}
	public NPCSTATE mState = NPCSTATE.IDLE;
	private Transform targetTrans;
	private int pos_index=0;
	private List<string> topics = new List<string>();

	void Awake(){
		renders.AddRange (GetComponentsInChildren<SkinnedMeshRenderer>());
	}

	private Vector3 Speed = Vector3.zero;

	public static bool chating = false;

	public Transform SelfTrans {
		get {
			return mModel.transform;
		}
	}

	public string Name {
		get {
			return _npc.name;
		}
	}



	public JDNPCList GetInfo {
		get {
			return _npc;
		}
	}

	public void HideDialog(){
		if (dialog != null) {
			dialog.Go.SetActive (false);
		}
	}

	private float alphaRender(Vector3 pos){
		Vector3 temp = pos-MainCamera.GetSingle().MainTransform.position;
		float distance = temp.magnitude;
		if(Vector3.Dot(temp,MainCamera.GetSingle().MainTransform.forward) <= 0 || distance>=max){
			return 0;
		}
		if(distance <= min){
			return 1f;
		}
		return (max -  distance)/(max-min);
	}
	public UIModel Model{
		get{
			return mModel;
		}
	}
	private void SetHideState(bool _hide){
		if (_hide) {
			if(board != null){
				Single<BoardMgr>.Instance.PushPool(board);
				board = null;
				foreach(var i in renders){
					i.enabled = false;
				}
			}
			Single<GameCore.TimerMgr>.Instance.Remove("NPCChat"+mModel.ID);
			Single<GameCore.TimerMgr>.Instance.Remove("NPCMove"+mModel.ID);
		}else{
			if(board == null){
				board = Single<BoardMgr>.Instance.GetNameBoard;
				board.SetInfo(_npc.name,_npc.title);
				foreach(var i in renders){
					i.enabled = true;
				}
			}
		}
	}

	public void SetInfo (UIModel model,bool ui = true){
		mModel = model;
		isUIModel = ui;
		_npc = StaticDatar.GetSingle ().m_NPCList_dic.GetElement (mModel.ID);
		SetHideState (true);
		// Empty pieces are dropped, so topic text with no lines leaves topics empty and OnClick
		// returns at once.
		string[] tps = _npc.topic.Split ('&', '\n');
		topics.Clear ();
		foreach (string s in tps) {
			if (!string.IsNullOrEmpty (s)) {
				topics.Add (s);
			}
		}
	}

	private void AutoMove(int delay){
		Single<GameCore.TimerMgr>.Instance.GlobalWait("NPCMove"+mModel.ID,delay,delegate {
			if(mState == NPCSTATE.IDLE){
				// A missing or reached target (within 0.5) picks a new waypoint. If that is the
				// same transform, the NPC stays idle and no further move is scheduled. Otherwise
				// the unfinished walk resumes.
				if(targetTrans == null || Vector3.Distance(CurrentPos,targetTrans.position) < 0.5f){
					Transform tar = GetNextPos();
					if(tar != targetTrans){
						Move(tar);
					}
				}else{
					Move(targetTrans);
				}
			}
		});
	}

	private void Move(Transform tar){
		mState = NPCSTATE.MOVE;
		targetTrans = tar;
		mModel.animation.CrossFade("Walk");
		SelfTrans.LookAt(targetTrans.position);
		Speed = (targetTrans.position-CurrentPos).normalized;
	}

	private Vector3 CurrentPos{
		get{
			return mModel.Trans.position;
		}
	}

	private Transform GetNextPos(){
		int a = UnityEngine.Random.Range(0,10000);
		// One roll in three steps back, never below 0; the rest step forward. The index wraps by
		// _npc.move, and 0 names the base pos. For example, pos "A", move 3 and index 4 give
		// "A_1".
		if(a%3==0 && pos_index>0){
			pos_index--;
		}else{
			pos_index++;
		}
		int i = pos_index%_npc.move;
		string idx = i>0?_npc.pos+"_"+i:_npc.pos;
		return LobbyConfig.GetSingle().NpcDic[idx];
	}

	private void AutoChat(int delay){
		Single<GameCore.TimerMgr>.Instance.GlobalWait("NPCChat"+mModel.ID,delay,delegate {
			Vector3 temp = CurrentPos-MainCamera.GetSingle().MainTransform.position;
			float distance = temp.magnitude;
			// Speaks only within 10 of the camera, while chating is false and MainPage is shown.
			// The loop reschedules itself every 10 to 19 either way.
			if(distance<10 && !chating && Single<UIHandler>.Instance.CurrentPageName == "MainPage"){
				OnClick();
			}
			int t = UnityEngine.Random.Range(min,20);
			AutoChat(t);
		});
	}
	private const int max = 35;
	private const int min = 10;
	private void LateUpdate(){
		if(!isUIModel){
			float alpha = alphaRender(CurrentPos);
			if(alpha > 0f){
				if(board == null){
					SetHideState(false);
					
					if(topics.Count>0){
						AutoChat(min);
						if(!string.IsNullOrEmpty(_npc.anim)){
							mModel.animation.Play(_npc.anim);
						}else{
							if(mModel.animation.GetClip("Idle")!=null){
								mModel.animation.Play("Idle");
							}
						}
					}
					if(_npc.move>0 && mState == NPCSTATE.IDLE){
						AutoMove(5);
					}
				}
				board.Trans.localPosition = Single<Utility>.Instance.WordToViewPoint(CurrentPos+Vector3.up*mModel.Height);
				board.widget.alpha = alpha;
			}else if(board != null){
				SetHideState(true);
			}
			if(mState == NPCSTATE.MOVE){
				// Walks at 0.9 units per second along the direction fixed in Move. Within 0.5 of
				// the target it takes the waypoint's rotation and waits 2 to 19 before moving
				// again.
				SelfTrans.Translate(Speed*0.9f*Time.deltaTime, Space.World);
				if(Vector3.Distance(CurrentPos,targetTrans.position) < 0.5f){
					Idle();
					int t = UnityEngine.Random.Range(2,20);
					AutoMove(t);
				}
			}
		}
	}

	private void Idle(){
		mState = NPCSTATE.IDLE;
		SelfTrans.rotation = targetTrans.rotation;
		if(!string.IsNullOrEmpty(_npc.anim)){
			mModel.animation.CrossFade(_npc.anim);
		}else{
			mModel.animation.CrossFade("Idle");
		}
	}
	private void OnDisable(){
		if(board != null){
			// Here the board is only switched off, not returned to the pool.
			board.SetState(false);
		}
		if(dialog != null){
			dialog.gameObject.SetActive(false);
		}
		board = null;
		Single<GameCore.TimerMgr>.Instance.Remove("NPCChat"+mModel.ID);
		Single<GameCore.TimerMgr>.Instance.Remove("NPCMove"+mModel.ID);
		if(!isUIModel && mState == NPCSTATE.MOVE){
			Idle();
		}
	}


	public void OnClick ()
	{
		Debug.Log("topics.Count "+topics.Count);
		if(topics.Count==0) return;
		int temp = UnityEngine.Random.Range(0,topics.Count);
		Debug.Log("isUIModel "+isUIModel);
		if (dialog == null) {
			GameObject go = Single<UIHandler>.Instance.GetUnitInstance("NPCDialog");
			dialog = go.GetComponent<NPCDialog> ();
			if(isUIModel){
				dialog.Trans.parent = mModel.modeParent;
			}else{
				dialog.Trans.parent = Single<UIHandler>.Instance.MainPanel.transform;
			}
		}
		if(isUIModel){
			// The topic index also picks a gesture. Remainder 1 plays Idle1; remainder 2 plays
			// Idle2 then Idle1, if both clips exist; remainder 0 plays none.
			if(temp%3==1){
				if(mModel.animation.GetClip("Idle1")!=null){
					mModel.animation.CrossFade("Idle1");
				}
			}else if(temp%3==2){
				if(mModel.animation.GetClip("Idle2")!=null && mModel.animation.GetClip("Idle1")!=null){
					mModel.animation.CrossFade("Idle2");
					mModel.animation.PlayQueued("Idle1");
				}
			}
			dialog.Trans.localPosition = new Vector3(offset.x,300f*mModel.Height,offset.z);
			dialog.Show (topics[temp], null, null, 2f, 3);
		}else{
			dialog.Trans.localPosition = Single<Utility>.Instance.WordToViewPoint(mModel.gameObject.transform.position+Vector3.up*2);
			dialog.Show (topics[temp], null, mModel.gameObject.transform, mModel.Height, 3);
		}

	}
}
