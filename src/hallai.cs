/*
 * Moves one other player's avatar around the lobby. The constructor places a HallHero on a
 * waypoint taken from LobbyConfig's shared transform queue. From there the avatar alternates
 * between idling and walking by NavMeshAgent to another queued waypoint, and it hands back the one
 * it left so the queue keeps circulating. Each Update fades the avatar by camera distance,
 * borrowing a pooled name board while visible and returning it while hidden. Start rolls a new
 * idle timer and runs again whenever that timer drops below zero; End gives the waypoint back and
 * hides the avatar.
 */
using UnityEngine;

public class HallAI:IProcess
{
	private const int max = 35;
	private const int min = 10;
	private HallHero mHero;
	private Transform targetTrans;
	private float t=0;
	private bool end = false;
	private HallAIState mState;
	private System.Random random;
	public NameBord board;
	public HallAI (HallHero hero)
	{
		mHero = hero;
		SetHideState (true);
		random = new System.Random();
		if (LobbyConfig.GetSingle ().transQueue.Count > 0) {
			targetTrans = LobbyConfig.GetSingle ().transQueue.Dequeue ();
			Hero.Pos = targetTrans.position;
			mHero.Go.transform.localRotation = Quaternion.AngleAxis(random.Next(0,360),Vector3.up);
		} else {
			Debug.LogError("LobbyConfig.GetSingle ().transQueue.Count == 0");
		}
	}

	public HallHero Hero{
		get{
			return mHero;
		}
	}

	public GameObject NameBoardGo{
		get{
			return board.Trans.gameObject;
		}
	}

	private enum HallAIState{
		Idle,
		Move,
		Hide
	}
	/// <summary>
	/// Hiding also stops the agent, idles the avatar and deactivates it. Showing reactivates it and
	/// fills a pooled board with the HeroInfo user data.
	/// </summary>
	private void SetHideState(bool hide){
		if (hide) {
			mState = HallAIState.Hide;
			if(board != null){
				Hero.NavMesh.enabled=false;
				Single<BoardMgr>.Instance.PushPool(board);
				board = null;
			}
			Hero.Idle();
			Hero.Go.SetActive(false);
		} else {
			mState = HallAIState.Idle;
			if(board == null){
				Hero.NavMesh.enabled=false;
				board = Single<BoardMgr>.Instance.GetNameBoard;
				board.SetInfo(mHero.Go.GetComponent<HeroInfo>().userData);
			}
			Hero.Idle();
			Hero.Go.SetActive(true);
		}
	}
	private bool isShow{
		get{
			return mState != HallAIState.Hide;
		}
	}
	private bool isHide{
		get{
			return mState == HallAIState.Hide;
		}
	}
	public void Start ()
	{
		if (random != null && isShow) {
			// t is drawn from 0..59. Values 10..40 (31 of 60) start a walk; any other value idles,
			// with t as the countdown to the next roll.
			t = random.Next(0,60);
			if(t >= min && t <= 40){
				if(LobbyConfig.GetSingle().transQueue.Count > 0){
					Transform ts = LobbyConfig.GetSingle().transQueue.Dequeue ();
					if(ts != null){
						if(targetTrans != null){
							LobbyConfig.GetSingle().transQueue.Enqueue(targetTrans);
						}
						targetTrans = ts;
						mState = HallAIState.Move;
						Hero.Move(targetTrans.position);
						// If the agent cannot path, control falls through to Idle, but the new
						// waypoint has already replaced the old one.
						if(Hero.Go.activeSelf && Hero.NavMesh.isOnNavMesh){
							Hero.NavMesh.SetDestination(targetTrans.position);
							Hero.NavMesh.stoppingDistance = 1f;
							return;
						}
					}
				}
			}
			mState = HallAIState.Idle;
			Hero.Idle();
		}
	}
	private float alphaRender(Vector3 pos){
		// Returns 0 near the world origin, behind the camera, or at 35 or more away. Returns 1
		// within 10 and is linear between, so 22.5 away gives (35-22.5)/25 = 0.5.
		if(Vector3.Distance(pos,Vector3.zero) < 1f) return 0f;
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

	public  void Update (float deltaTime)
	{
		float alpha = alphaRender(mHero.Pos);
		if(alpha > 0f){
			if(isHide){
				SetHideState(false);
			}
			Vector3 pos = Single<GameCore.Utility>.Instance.WordToViewPoint(new Vector3(mHero.Pos.x,0f,mHero.Pos.z) + Vector3.up*2, null);
			board.Trans.localPosition = pos;
			board.widget.alpha = alpha;
		}else if(isShow){
			SetHideState(true);
		}
		if(isShow){
			t -= deltaTime;
			if(mState == HallAIState.Move){
				Vector3 v = mHero.Pos-targetTrans.position;
				v.y = 0;
				float distance = v.magnitude;
				// Arrival is judged on the ground plane only, within 1 unit, matching the agent's
				// stoppingDistance.
				if(distance <= 1f){
					mState = HallAIState.Idle;
					Hero.Idle();
					mHero.Go.transform.localRotation = Quaternion.AngleAxis(random.Next(0,360),Vector3.up);
				}
			}else if(t < 0){
				this.Start();
			}
		}
	}
	public void End ()
	{
		if (targetTrans != null) {
			LobbyConfig.GetSingle().transQueue.Enqueue(targetTrans);
		}
		SetHideState (true);
		targetTrans = null;
	}

	public bool IsFinished(){
		return false;
	}
}
