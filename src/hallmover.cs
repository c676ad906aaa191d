/*
 * Turns touches into movement of the local player's hero. A press outside the right and top 40% of
 * the screen places an on-screen joystick; dragging steps the hero along the navmesh and pulls the
 * lobby camera after it, and releasing idles the hero. A press on a HeroInfo or NPCInfo collider
 * that is released at the very same screen point runs that object's OnClick. Set must run before
 * input arrives: it stores the hero, the lobby camera offset and a pooled name board that follows
 * the hero.
 */
using System;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class HallMover : GameCore.View
{
	
	public UISprite m_front;
	public UISprite m_back;
	private Vector3 m_center;
	private HallHero m_hero;
	
	
	private Vector3 cameraVelocity = Vector3.zero;
	private NavMeshPath _path = new NavMeshPath();
	private RaycastHit _hit = new RaycastHit();
	private Vector3 _spoint = Vector3.zero;
	private Vector3 m_center_base_pos = new Vector3(145,137,0);
	
	public float max_dis=80;
	public HallMover ()
	{
	}


	private Vector3 LobbyOffset;
	private NameBord board;
	private float t = 0f;
	private CallBack del;
	public void Set(HallHero _hero){
		m_hero = _hero;
		LobbyOffset = MainCamera.GetSingle ().GetTargetTrans (CameraMode.LOBBY).localPosition;
		if(board == null){
			board = Single<BoardMgr>.Instance.GetNameBoard;
		}
		board.SetInfo(GameCore.GameInfo.UserInfo);
		Vector3 pos = Single<GameCore.Utility>.Instance.WordToViewPoint(m_hero.Pos + Vector3.up*2, null);
		board.Trans.localPosition = pos;
		board.Trans.localPosition = pos;
		Single<HallMusic>.Instance.CheckMusic(m_hero.Pos);
	}
	public override void RefreshView ()
	{
		ResetCenter ();
	}
	private void OnDisable ()
	{
		m_hero.Idle ();
		if(board != null){
			Single<BoardMgr>.Instance.PushPool(board);
			Single<HallMusic>.Instance.StopMusic ();
			board = null;
		}
	}
	private void UiMove(Vector3 _tpos){
		// The knob always sits exactly max_dis from the centre in the finger's direction, however
		// far the finger moved.
		Vector3 newPos = _tpos - m_center;
		newPos.Normalize();
		_tpos = m_center + newPos * max_dis;
		m_front.transform.localPosition = _tpos;
		Vector3 move = _tpos - m_center;
		// UI axes map to ground axes as (x, y) → (y, 0, -x), so dragging right (1,0) walks along
		// world -z. The step is 6.5 units per second times the frame time.
		Vector3 _nextP = new Vector3(move.y,  0, -move.x);
		_nextP.Normalize();
		Vector3 wPos = m_hero.Pos + _nextP*6.5f*Time.deltaTime;
		m_hero.Move(wPos);
		
		// The hero is placed at the path's last corner only when the path has 1 to 3 corners;
		// otherwise it does not move this frame.
		bool isCalPath = NavMesh.CalculatePath( m_hero.Pos, wPos, NavMesh.AllAreas, _path );
		if( isCalPath && _path.corners.Length >= 1  && _path.corners.Length <= 3)
		{
			//得到射线的终点，将纵坐标修正到和角色的统一高度，保证角色移动平滑
			Vector3[] corners = _path.corners;
			corners[corners.Length-1].y = m_hero.Pos.y;
			
			//如果距离太近，就不移动了，以数值优化
			if(Vector3.Distance(corners[corners.Length-1],m_hero.Pos) > 0.02f )
			{
				m_hero.Pos = corners[corners.Length-1];
				// The camera follows wPos horizontally at the lobby offset, 0.2 higher. SmoothDamp
				// runs, and ambient sound is re-checked, only while the camera is 0.06 or more
				// from that spot.
				Vector3 tmp_camera_pos = new Vector3(LobbyOffset.x+wPos.x,LobbyOffset.y+0.2f,LobbyOffset.z+wPos.z);
				if(Vector3.Distance(MainCamera.GetSingle ().MainTransform.position,tmp_camera_pos) >= 0.06f)
				{			Single<HallMusic>.Instance.CheckMusic (wPos);
					MainCamera.GetSingle ().MainTransform.position = Vector3.SmoothDamp (MainCamera.GetSingle ().MainTransform.position, tmp_camera_pos, ref cameraVelocity, 0.06f);
				}
				Vector3 boardPos = Single<GameCore.Utility>.Instance.WordToViewPoint(new Vector3(m_hero.Pos.x,2f,m_hero.Pos.z), null);
				board.Trans.localPosition = boardPos;
			}
		}
	}

	private Vector3 MouseToUiPos(){
		Vector3 result = Vector3.zero;
		Vector3 pos = GameCore.InputProxy.TouchPosition (GameCore.InputProxy.TouchIndex);
		// scalex holds the vertical screen fraction and scaley the horizontal one. For example,
		// with isBaseOnHeight, a touch at half screen height gives y = 0.5 * UIdef.height.
		float scalex = pos.y / Screen.height;
		float scaley = pos.x / Screen.width;
		if (GameCore.Config.isBaseOnHeight) {
			result.y = scalex * UIdef.height;
			result.x = scaley * (Screen.width / UIdef.GetAdjustOffset());
		} else {
			result.x = scaley * UIdef.width;
			result.y = scalex * (Screen.height / UIdef.GetAdjustOffset());
		}
		return result;
	}
	
	private void ResetCenter(){
		m_center = m_center_base_pos;
		m_back.transform.localPosition = m_center;
		m_front.transform.localPosition = m_center;
		m_back.alpha = 0;
		m_front.alpha = 0;
	}
	private bool m_pressed;//是否按下位移按钮
	public void InputUpdate(){
		if(GameCore.InputProxy.TouchDown(GameCore.InputProxy.TouchIndex) && !m_pressed){
			if(GameCore.InputProxy.IsUIRaycast(0)) return;
			_spoint = GameCore.InputProxy.TouchPosition (GameCore.InputProxy.TouchIndex);
			del = GetDel(_spoint);
			Single<GameCore.EventManager>.Instance.SendEvent("CLICK_EMPTY");
			// Presses here leave m_pressed false, so the drag branch never runs for them.
			if(_spoint.x > Screen.width * 0.6f || _spoint.y > Screen.height *0.6f){
				ResetCenter();
				return;
			}
			Vector3 pos = MouseToUiPos();
			m_center = pos;
			
			//设置虚拟遥感的位置
			m_back.transform.localPosition = m_center;
			m_front.transform.localPosition = m_center;
			// Over a clickable character the joystick stays invisible until the finger moves.
			if(del != null){
				m_back.alpha = 0;
				m_front.alpha = 0;
			}else{
				m_back.alpha = 0.3f;
				m_front.alpha = 0.8f;
			}
			MainCamera.GetSingle().ClearCameraAnim();
			m_pressed = true;
			Debug.Log("TouchDown");	
		}
		
		if(GameCore.InputProxy.Touch(GameCore.InputProxy.TouchIndex) && m_pressed){
			Vector3 pos = MouseToUiPos();
			if(m_center != pos){
				m_back.alpha = 0.3f;
				m_front.alpha = 0.8f;
				//设置遥感指针位置
				UiMove(pos);
			}
		}
		
		if(GameCore.InputProxy.TouchUp(GameCore.InputProxy.TouchIndex)){
			m_hero.Idle();
			ResetCenter();
			Vector3 up = GameCore.InputProxy.TouchPosition (GameCore.InputProxy.TouchIndex);
			if(up == _spoint && del != null){
				del();
			}
			del = null;
			m_pressed = false;
		}
	}
	private CallBack GetDel(Vector3 point){
		Vector3 pos = GameCore.InputProxy.TouchPosition (GameCore.InputProxy.TouchIndex);
		Ray ray = MainCamera.GetSingle().mCamera.ScreenPointToRay(point);
		if (GameCore.InputProxy.Raycast(ray, out _hit)) {
			HeroInfo info = _hit.collider.GetComponent<HeroInfo> ();
			if (info != null) {
				return new GameCore.CallBack(info.OnClick);
			}
			NPCInfo npcinfo = _hit.collider.GetComponent<NPCInfo> ();
			if (npcinfo != null) {
				return new GameCore.CallBack(npcinfo.OnClick);
			}
		}
		return null;
	}
	private void Update(){
		InputUpdate();
	}
}
