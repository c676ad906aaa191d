/*
 * Turns a virtual joystick and the WASD or arrow keys into hero movement commands during a fight.
 * Begin must supply the hero first. InputUpdate, fed each frame with a message list, reads the
 * press offset from the joystick center in UI coordinates and hands it to UiMoveBegin. UiMoveBegin
 * maps that offset to a camera-relative world direction, tests for walls, and builds rotate,
 * begin-move or keep-move messages. When FightState needs a socket these go through OnlineMgr,
 * otherwise into the list; releasing input resets the joystick and ends movement through
 * UiMoveFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mover : MonoBase
{
	/// <summary>
	/// Minimum change between successive unit move directions before a new move message is built;
	/// 0.05 is a turn of about 2.9 degrees.
	/// </summary>
	private const float m_move_guide_offset = 0.05f;
	/// <summary>
	/// A larger threshold, about 5.7 degrees, before a keep-move is actually sent over the network.
	/// </summary>
	private const float m_move_net_guide_offset = 0.1f;
	/// <summary>
	/// Seconds during which m_move_net_tick holds back further network keep-move sends.
	/// </summary>
	private const float m_move_net_time_guide = 0.1f;
	private const float m_follow_speed = 300;
	
	// 中心归位
	public Vector3 m_center;
	// 操作半径
	private Vector3 m_center_base_pos = new Vector3(200, 160, 0);
	/// <summary>
	/// The knob is clamped to this many UI units from the center.
	/// </summary>
	private float max_dis = 100;
	/// <summary>
	/// Drags at least this far from the center make the center follow the finger.
	/// </summary>
	private float follow_dis = 80;
	// 键盘根据方向偏移量
	private float keyboard_dis = 30;
	// 限制可视范围
	public float limit_dis = 2000;

	/// <summary>
	/// -1 means no guide timer is running; a positive value counts down each frame in InputUpdate
	/// and then returns to -1.
	/// </summary>
	private float m_move_guide_tick = -1;
	public UISprite m_front;
	public UISprite m_back;
	private Vector3 m_dir_record = Vector3.zero;
	private float m_move_net_tick = -1;
	private bool m_pressed = false;
	
	/// <summary>
	/// Lower bounds for the joystick center. The x and y max fields cap its drift, and the b_
	/// fields bound where a new touch may place it.
	/// </summary>
	private float m_x_min = 150;
	private float m_y_min = 150;
	private float m_x_max = 540;
	private float m_y_max = 490;
	private float m_b_x_max = 360;
	private float m_b_y_max = 300;

	public float move_point_offset;
	public float move_point_offset_x;
	public float move_point_offset_y;
	
	ClientSprite m_hero;
	
	
	public void Begin(ClientSprite _hero)
	{
		m_hero = _hero;
	}
	
	public void ShowUI(bool show)
	{
		Go.SetActive(show);
		if (show)
		{
			ResetCenter();
		}
	}
	
	public void CancelMove()
	{
		m_pressed = false;
	}

	private float m_kasi_check_tick = -1;
	
	private const float m_kasi_check_time = 5;

	private bool UiMoveBegin(Vector3 _tpos, List<IDriveMsg> _list)
	{
		float dis = Vector3.Distance(_tpos, m_center);
		
		// Example: a touch 150 units right of center is clamped to 100, so the knob sits at center
		// + (100, 0).
		dis = Mathf.Min(dis, max_dis);
		
		Vector3 dir = _tpos - m_center;
		dir.Normalize();
		
		_tpos = m_center + dir * dis;
		
		Vector3 dir_move = _tpos - m_center;
		m_front.transform.localPosition = _tpos;
		
		
		Vector3 _face_move = Vector3.zero;
		// UI x maps to the camera's right and UI y to its forward, giving a target one unit from
		// the hero along camera-relative axes, then flattened to y = 0.
		_face_move.x = dir_move.x;
		_face_move.z = dir_move.y;
		_face_move.Normalize();
		
		Vector3 target_pos = m_hero.GetPos() + MainCamera.GetSingle().MainTransform.right * _face_move.x + MainCamera.GetSingle().MainTransform.forward * _face_move.z;
		target_pos.y = 0;
		
		// A blocked direction returns false, which makes InputUpdate finish any current move.
		if (CastTest(target_pos))
		{
			return false;
		}
		
		// When movement is locked the hero can still turn: a rotate message is built only if the
		// direction differs from its current forward, and false is returned either way.
		if (!m_hero.GetCore().CanMove())
		{
			if (m_hero.GetCore().CanRotate())
			{
				Vector3 dirr = target_pos - m_hero.GetPos();
				dirr.y = 0;
				dirr.Normalize();
				if (dirr != m_hero.GetCore().GetFowrad())
				{
					DmChangeRot drot_m = new DmChangeRot(m_hero.GetID(), dirr, SyncDef.RotateSpeed);
					
					if (Single<FightState>.Instance.NeedSocket())
					{
						if (OnlineMgr.GetSingle().CanSync())
						{
							OnlineMgr.GetSingle().SendSyncInfo(drot_m.GetMsg(), drot_m);
						}
						else
						{
							return false;
						}
					}
					else
					{
						_list.Add(drot_m);
					}
				}
			}
			
			return false;
		}
		else
		{
			Vector3 _ndir = target_pos - m_hero.GetPos();
			_ndir.y = 0;
			_ndir.Normalize();
			// The distance between two unit vectors, 2 * sin(angle / 2), measures how far the
			// direction has turned.
			float dif_val = Vector3.Distance(m_dir_record, _ndir);
			// While the core reports a move just beginning and the guide timer is idle, a
			// keep-move is sent at once and the timer started, skipping the threshold checks
			// below.
			if (Single<FightState>.Instance.NeedSocket() && m_move_guide_tick < 0 && OnlineMgr.GetSingle().CanSync() && m_hero.GetCore().IsMoveBegin())
			{
				DmKeepMove dkp = new DmKeepMove(m_hero.GetID(), m_hero.GetPos(), _ndir);
				m_move_guide_tick = SyncDef.SyncMoveGuideTime;
				OnlineMgr.GetSingle().SendSyncInfo(dkp.GetMsg(), dkp);
				return true;
			}
			
			if (dif_val >= m_move_guide_offset || m_move_guide_tick == -1)
			{
				m_dir_record = _ndir;
				if (m_hero.GetCore().IsMoving())
				{
					DmKeepMove dkp = new DmKeepMove(m_hero.GetID(), m_hero.GetPos(), _ndir);
					if (Single<FightState>.Instance.NeedSocket())
					{
						// In socket mode a keep-move is sent only after a turn of at least 0.1
						// with the network timer idle; smaller changes go into the list instead.
						if (dif_val >= m_move_net_guide_offset && m_move_net_tick == -1)
						{
							m_move_net_tick = m_move_net_time_guide;
							if (OnlineMgr.GetSingle().CanSync())
							{
								m_move_guide_tick = SyncDef.SyncMoveGuideTime;
								OnlineMgr.GetSingle().SendSyncInfo(dkp.GetMsg(), dkp);
							}
							else
							{
								return false;
							}
						}
						else
						{
							_list.Add(dkp);
						}
					}
					else
					{
						_list.Add(dkp);
					}
				}
				else
				{
					DmBeginMove dbm = new DmBeginMove(m_hero.GetID(), m_hero.GetPos(), _ndir);
					if (Single<FightState>.Instance.NeedSocket())
					{
						if (OnlineMgr.GetSingle().CanSync())
						{
							// Each begin-move that is sent lowers MoveSyncErrorNum by one, floored
							// at 0.
							Single<FightState>.Instance.MoveSyncErrorNum--;
							if (Single<FightState>.Instance.MoveSyncErrorNum < 0)
							{
								Single<FightState>.Instance.MoveSyncErrorNum = 0;
							}
							
							OnlineMgr.GetSingle().SendSyncInfo(dbm.GetMsg(), dbm);
						}
						else
						{
							return false;
						}
					}
					else
					{
						_list.Add(dbm);
					}
				}
			}
		}
		
		return true;
	}
	
	public void UiMoveFinish(List<IDriveMsg> _list)
	{
		// Clearing the timer and the recorded direction makes the next UiMoveBegin treat its
		// direction as new.
		m_move_guide_tick = -1;
		DmFinishMove dmf = new DmFinishMove(m_hero.GetID(), m_hero.GetPos());
		
		m_dir_record = Vector3.zero;
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (OnlineMgr.GetSingle().CanSync())
			{
				OnlineMgr.GetSingle().SendSyncInfo(dmf.GetMsg(), dmf);
			}
			else
			{
				// When socket mode cannot sync, the finish message is dropped.
				return;
			}
		}
		else
		{
			_list.Add(dmf);
		}
	}
	
	private bool CastTest(Vector3 _p1)
	{
		// Returns true when the move is blocked, first by the nav check and then by an AirWall hit
		// on a ray cast 0.5 above the hero.
		if (!NavHelper.GetSingle().CanMove(m_hero.GetCore(), m_hero.GetPos(), _p1))
		{
			return true;
		}
		
		Vector3 dir = _p1 - m_hero.GetPos();
		dir.y = 0;
		dir.Normalize();
		float _distance = Vector3.Distance(m_hero.GetPos(), _p1);
		Ray _r = new Ray(m_hero.GetPos() + new Vector3(0, 0.5f, 0), dir);
		RaycastHit info = new RaycastHit();
		if (Physics.Raycast(_r, out info, _distance, LayerMask.GetMask("AirWall")))
		{
			// Walls without MmWall on the collider's parent always block; MmWall walls let the
			// move through only when its direction is within about 66 degrees of the wall's
			// forward, a dot product of 0.4 or more.
			MmWall _w = info.collider.transform.parent.GetComponent<MmWall>();
			if (_w == null)
			{
				return true;
			}
			else
			{
				if (Vector3.Dot(info.collider.transform.forward, dir) < 0.4f)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	private Vector3 MouseToUiPos(int _touch)
	{
		Vector3 uipos = Vector3.zero;
		
		Vector3 mousepos = GameCore.InputProxy.TouchPosition(_touch);
		
		// Screen fractions are scaled to the UI's virtual size: along the base axis by UIdef's
		// size, along the other by the screen size divided by UIdef.GetAdjustOffset().
		float fy = mousepos.y / UnityEngine.Screen.height;
		float fx = mousepos.x / (float)UnityEngine.Screen.width;
		if (GameCore.Config.isBaseOnHeight)
		{
			uipos.y = fy * UIdef.height;
			uipos.x = fx * (UnityEngine.Screen.width / UIdef.GetAdjustOffset());
		}
		else
		{
			uipos.x = fx * UIdef.width;
			uipos.y = fy * (UnityEngine.Screen.height / UIdef.GetAdjustOffset());
		}
		
		return uipos;
	}

	public void ResetCenter()
	{
		if (Single<UIHandler>.Instance.CurrentPageName != "FightPage")
		{
			return;
		}
		m_center = m_center_base_pos;
		if (InputProxy.BlockInput)
		{
			// With input blocked, the joystick is parked 1000 units below its resting spot.
			m_center += Vector3.down * 1000f;
		}
		
		m_back.transform.localPosition = m_center;
		m_front.transform.localPosition = m_center;
		// Low alpha shows the joystick at rest; a press raises it to 0.3 and 0.8.
		m_back.alpha = 0.2f;
		m_front.alpha = 0.4f;
	}
	
	public void InputUpdate(bool _attack_pressed, List<IDriveMsg> _list)
	{
		m_kasi_check_tick -= Time.deltaTime;
		if (m_kasi_check_tick <= 0)
		{
			m_kasi_check_tick = m_kasi_check_time;
			
			// Runs every 5 seconds: when GetPos and the raw info position differ by more than 0.1,
			// a nav mesh path between them is tried.
			if (Vector3.Distance(m_hero.GetPos(), m_hero.GetRawInfo().position) > 0.1f)
			{
				NavMeshPath path_nav = new NavMeshPath();
				
				bool rr = NavMesh.CalculatePath(m_hero.GetRawInfo().position, m_hero.GetPos(), -1, path_nav);
				
				if (rr && path_nav.corners.Length >= 2)
				{
					Vector3[] corners = path_nav.corners;
					// If the path's last corner, levelled to the hero's height, still lies more
					// than 0.1 away, the hero is snapped onto it.
					corners[corners.Length - 1].y = m_hero.GetPos().y;
					if (Vector3.Distance(corners[corners.Length - 1], m_hero.GetPos()) > 0.1f)
					{
						Debug.LogWarning("自动脱离卡死");
						m_hero.GetCore().SetPos(corners[corners.Length - 1]);
					}
				}
				else
				{
					// Without a usable path, the hero is pushed 1 unit toward the map path point
					// at GetPathId(), clamped into the path_list range; an empty list leaves pid
					// at -1, and the code only logs.
					int pid = m_hero.GetCore().GetPathId();
					if (pid < 0)
					{
						pid = 0;
					}
					
					
					if (pid >= God.GetSingle().GetEngine().Core.Map.path_list.Count)
					{
						pid = God.GetSingle().GetEngine().Core.Map.path_list.Count - 1;
					}
					
					if (pid >= 0 && God.GetSingle().GetEngine().Core.Map.path_list.Count > pid)
					{
						Debug.LogError("_pid1:" + pid);
						Vector3 dir = God.GetSingle().GetEngine().Core.Map.path_list[pid] - m_hero.GetPos();
						dir.y = 0;
						m_hero.GetCore().SetPos(m_hero.GetCore().GetPos() + dir.normalized * 1);
					}
					else
					{
						Debug.LogError("_pid2:" + pid);
					}
					
					Debug.LogWarning("自动脱离卡死!");
				}
			}
		}
		
		if (m_move_guide_tick > 0)
		{
			m_move_guide_tick -= Time.deltaTime;
			if (m_move_guide_tick <= 0)
			{
				m_move_guide_tick = -1;
			}
		}
		
		if (m_move_net_tick > 0)
		{
			m_move_net_tick -= Time.deltaTime;
			if (m_move_net_tick <= 0)
			{
				m_move_net_tick = -1;
			}
		}
		
		float ew = 0;
		float ns = 0;
		
		int touch = 0;
		if (Input.touchCount > 1)
		{
			// With two touches, the one further left drives the joystick.
			if (InputWrapper.GetTouch(0).position.x > InputWrapper.GetTouch(1).position.x)
			{
				touch = 1;
			}
		}
		
		if (InputProxy.TouchDown(touch))
		{
			RaycastHit info = new RaycastHit();
			Vector3 _mpos = InputProxy.TouchPosition(touch);
			Ray ray = Single<UIHandler>.Instance.UICamera.ScreenPointToRay(_mpos);
			
			// A press that lands on a UIButton is left to the button.
			if (InputProxy.Raycast(ray, out info, touch))
			{
				UIButton _ub = info.collider.GetComponent<UIButton>();
				
				if (_ub != null)
				{
					return;
				}
			}
			
			Vector3 _move_ui = MouseToUiPos(touch);
			// New presses outside the lower-left region, x up to 360 and y up to 300, are ignored;
			// the center is then raised to at least 150 on each axis.
			if (_move_ui.x > m_b_x_max || _move_ui.y > m_b_y_max)
			{
				return;
			}
			m_center = _move_ui;
			
			if (m_center.x < m_x_min)
			{
				m_center.x = m_x_min;
			}
			if (m_center.x > m_b_x_max)
			{
				return;
			}
			if (m_center.y < m_y_min)
			{
				m_center.y = m_y_min;
			}
			if (m_center.y > m_b_y_max)
			{
				return;
			}
			m_front.transform.localPosition = m_back.transform.localPosition = m_center;
			
			
			m_back.alpha = 0.3f;
			m_front.alpha = 0.8f;
			
			m_pressed = true;
		}
		
		if (Input.GetKeyDown(KeyCode.W) == true ||
			Input.GetKeyDown(KeyCode.S) == true ||
			Input.GetKeyDown(KeyCode.A) == true ||
			Input.GetKeyDown(KeyCode.D) == true ||
			Input.GetKeyDown(KeyCode.UpArrow) == true ||
			Input.GetKeyDown(KeyCode.DownArrow) == true ||
			Input.GetKeyDown(KeyCode.LeftArrow) == true ||
			Input.GetKeyDown(KeyCode.RightArrow) == true)
		{
			m_back.alpha = 0.3f;
			m_front.alpha = 0.8f;
			
			m_pressed = true;
		}

		if (m_pressed)
		{
			// Keys give ±30 per axis, and the later check wins when opposite keys are held (S over
			// W, D over A); a held touch replaces the keyboard values.
			if (Input.GetKey(KeyCode.W) == true || Input.GetKey(KeyCode.UpArrow) == true)
			{
				ns = keyboard_dis;
			}
			if (Input.GetKey(KeyCode.S) == true || Input.GetKey(KeyCode.DownArrow) == true)
			{
				ns = -keyboard_dis;
			}
			if (Input.GetKey(KeyCode.A) == true || Input.GetKey(KeyCode.LeftArrow) == true)
			{
				ew = -keyboard_dis;
			}
			if (Input.GetKey(KeyCode.D) == true || Input.GetKey(KeyCode.RightArrow) == true)
			{
				ew = keyboard_dis;
			}
			
			if (InputProxy.Touch(touch) == true)
			{
				Vector3 m_uimo_pos = MouseToUiPos(touch);
				ew = m_uimo_pos.x - m_center.x;
				ns = m_uimo_pos.y - m_center.y;
			}
		}

		if (ew != 0 || ns != 0)
		{
			// With attack held, only the knob moves and no move message is built.
			if (_attack_pressed == true)
			{
				Vector3 m_target = m_center + new Vector3(ew, ns, 0);
				float dis = Vector3.Distance(m_target, m_center);
			
				dis = Mathf.Min(dis, max_dis);

				Vector3 dir = m_target - m_center;
				dir.Normalize();
				
				Vector3 ppoint = m_center + dir * dis;
				Vector3 dir_move = ppoint - m_center;

				m_front.transform.localPosition = ppoint;
			}
			else
			{
				// During auto fight, the first steering input hands control to the player, clears
				// the wanted skill, restarts AutoTick, queues a cancel action and returns without
				// moving this frame.
				if ((bool)Single<FightState>.Instance.IsAutoFight && m_hero.GetCore().CanMove() && !Single<FightState>.Instance.IsPlayerControl)
				{
					Single<FightState>.Instance.IsPlayerControl = true;
					Single<FightState>.Instance.PlayerWantUseSkill = -1;
					Single<FightState>.Instance.AutoTick = Single<FightState>.Instance.AutoTime;
					
					_list.Add(new DmCancelAction(m_hero.GetID()));
					m_move_guide_tick = -1;
					
					return;
				}

				if (!UiMoveBegin(m_center + new Vector3(ew, ns, 0), _list))
				{
					if (m_hero.GetCore().IsMoving())
					{
						UiMoveFinish(_list);
					}
					else if (m_hero.GetCore().CanMove())
					{
						m_hero.PlayAni("Run", true, true);
					}
				}
				
				Vector3 _follow_dir = new Vector3(ew, ns, 0);
				
				// Far drags pull the center toward the finger at 300 units per second, about 5 per
				// frame at 60 fps, kept within 150 to 540 on x and 150 to 490 on y.
				if (_follow_dir.magnitude >= follow_dis)
				{
					m_center += _follow_dir.normalized * Time.deltaTime * m_follow_speed;
					
					if (m_center.x < m_x_min)
					{
						m_center.x = m_x_min;
					}
					if (m_center.x > m_x_max)
					{
						m_center.x = m_x_max;
					}
					if (m_center.y < m_y_min)
					{
						m_center.y = m_y_min;
					}
					if (m_center.y > m_y_max)
					{
						m_center.y = m_y_max;
					}
					m_back.transform.localPosition = m_center;
				}	
			}
		}
		else
		{
			if (m_pressed)
			{
				// The press ends only on a release event in a frame where no direction is held;
				// with attack held, the reset happens without UiMoveFinish.
				if (Input.GetKeyUp(KeyCode.W) == true ||
				Input.GetKeyUp(KeyCode.S) == true ||
				Input.GetKeyUp(KeyCode.A) == true ||
				Input.GetKeyUp(KeyCode.D) == true ||
				InputProxy.TouchUp(touch) == true ||
				Input.GetKeyUp(KeyCode.UpArrow) == true ||
				Input.GetKeyUp(KeyCode.DownArrow) == true ||
				Input.GetKeyUp(KeyCode.LeftArrow) == true ||
				Input.GetKeyUp(KeyCode.RightArrow) == true)
				{
					m_pressed = false;
					ResetCenter();

					if (_attack_pressed == false)
					{
						UiMoveFinish(_list);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the press and resets the joystick without sending a finish message.
	/// </summary>
	public void ForceRlease()
	{
		m_pressed = false;
		ResetCenter();
	}
}
