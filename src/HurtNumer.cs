/*
 * Shows a floating damage, gain or status icon above a game sprite, built from a pool of UISprites
 * laid out left to right. SetInfo (numbers) or SetSpec (named icon) resets the timers, picks
 * random offsets and scales, and starts the animation by setting m_tick. Update then runs three
 * chained phases: pop (m_tick), show (m_show_tick) and drop (m_drop_tick). Each phase hands off to
 * the next when it expires, and the drop phase finally hides every sprite through set_number(-1).
 * Every frame, while a sprite is assigned, the whole widget is repositioned at the target's head,
 * projected to screen space.
 */
using UnityEngine;
using System.Collections.Generic;

public class HurtNumer : MonoBehaviour
{

	private GameObject m_target_go;
	private ClientSprite m_sprite;
	private int m_number;

	public UIAtlas Atals;
	public UISprite Pref;

	private float m_x_dis;
	private float m_y_dis;

	/// <summary>
	/// Phase timers. -1 means inactive and a positive value is the seconds left in that phase;
	/// Update chains them, so Free is true only once all three are back at -1.
	/// </summary>
	private float m_tick = -1;
	private float m_show_tick = -1;
	private float m_drop_tick = -1;
	/// <summary>
	/// Durations of the pop, show and drop phases. SetHurt, SetUp and SetSpec overwrite them with
	/// the normal, crit or icon timings.
	/// </summary>
	private float m_time = m_normal_time;
	private float m_show_time = m_noraml_show_time;
	private float m_drop_time = m_normal_drop_time;

	private float m_screen_offset;

	//伤害
	private string m_pre;
	private const float m_normal_time = 0.1f;
	private const float m_noraml_show_time = 0.5f;
	private const float m_normal_drop_time = 0.2f;

	private const float m_crit_time = 0.1f;
	private const float m_crit_show_time = 1f;
	private const float m_crit_drop_time = 0.1f;

	/// <summary>
	/// Parallel pools: sprite i shows entry i of m_number_list at base x m_x_list[i]. The sprite
	/// and x lists only grow; unused sprites are disabled.
	/// </summary>
	private List<int> m_number_list = new List<int>();
	private List<UISprite> m_sprite_list = new List<UISprite>();
	private List<float> m_x_list = new List<float>();

	/// <summary>
	/// m_up_dis is the rise reached at the end of the show phase and m_up1_dis the rise at the end
	/// of the drop phase; m_base_up is added to the model's head height.
	/// </summary>
	private float m_up1_dis = 35;
	private float m_up_dis = 20;
	private float m_base_up = 0.5f;

	/// <summary>
	/// The mc_m values are used for non-self targets and the mc_s values for self targets. The
	/// scale starts the pop phase at max, ends it at min, and ends the show phase at min1.
	/// </summary>
	private const float mc_m_scale_max = 4.4f;
	private const float mc_m_scale_min = 0.9f;
	private const float mc_m_scale_min1 = 1.1f;
	private const float mc_s_scale_max = 2.2f;
	private const float mc_s_scale_min = 0.6f;
	private const float mc_s_scale_min1 = 0.8f;

	private float m_scale_max = 4f;
	private float m_scale_min = 0.8f;
	private float m_scale_min1 = 1f;

	private Color m_color = Color.white;

	void Awake()
	{
		// A left pivot makes localPosition.x the sprite's left edge, which the centering layout in
		// set_number and SetSpec relies on.
		Pref.pivot = UIWidget.Pivot.Left;

		Pref.depth = 100;
		// The prefab sprite itself becomes pool slot 0, so the pool is never empty.
		m_sprite_list.Add (Pref);
		m_x_list.Add (0);

		m_screen_offset = 1f / UIdef.GetAdjustOffset ();
	}

	public bool Free()
	{
		return m_show_tick == -1 && m_tick == -1 && m_drop_tick == -1;
	}

	void Update()
	{
		// Pop phase: the x scale shrinks from m_scale_max to m_scale_min while alpha rises from
		// 0.5 to 1. For example, with m_time 0.1 and m_tick 0.05 the progress is 0.5, so alpha is
		// 0.75.
		if (m_tick > 0) {
			m_tick -= Time.deltaTime;
			if (m_tick <= 0) {
				m_tick = -1;
				// Pop ends: the digits snap to their final pop state, and the show phase starts
				// with the full m_show_time.
				m_show_tick = m_show_time;

				for (int i = 0; i < m_sprite_list.Count; ++i){
					m_sprite_list [i].transform.localPosition = new Vector3 (m_x_list [i] + m_x_dis, m_y_dis, m_sprite_list [i].transform.localPosition.z);
					m_sprite_list [i].alpha = 1;
				}
				transform.localScale = new Vector3 (m_scale_min, 1, 1);
			} else {
				float ss = Mathf.Lerp (m_scale_max, m_scale_min, 1 - m_tick / m_time);
				float a = Mathf.Lerp (0.5f, 1f, 1 - m_tick / m_time);
				for (int i = 0; i < m_sprite_list.Count; ++i){
					m_sprite_list [i].transform.localPosition = new Vector3 (m_x_list [i] + m_x_dis,  m_y_dis, m_sprite_list [i].transform.localPosition.z);
					m_sprite_list [i].alpha = a;
				}
				transform.localScale = new Vector3 (ss, 1, 1);
			}
		}
		// Show phase: the widget scales uniformly from m_scale_min to m_scale_min1 and moves by up
		// to m_up_dis. When m_up_dis is not positive, the lerp runs from m_up_dis toward 0
		// instead.
		if(m_show_tick > 0){
			m_show_tick -= Time.deltaTime;
			if (m_show_tick <= 0) {
				m_drop_tick = m_drop_time;

				for (int i = 0; i < m_number_list.Count; ++i){
					m_sprite_list [i].transform.localPosition = new Vector3 (m_x_list [i] + m_x_dis, m_up_dis + m_y_dis, m_sprite_list [i].transform.localPosition.z);
				}
				transform.localScale = new Vector3 (m_scale_min1, m_scale_min1, 1);
				m_show_tick = -1;
			} else {
				float ss = Mathf.Lerp (m_scale_min, m_scale_min1, 1 - m_show_tick / m_show_time);
				float uppp = 0;
				if (m_up_dis > 0)
					uppp = Mathf.Lerp (0, m_up_dis, 1 - m_show_tick / m_show_time);
				else
					uppp = Mathf.Lerp (m_up_dis, 0, 1 - m_show_tick / m_show_time);
				for (int i = 0; i < m_sprite_list.Count; ++i){
					m_sprite_list [i].transform.localPosition = new Vector3 (m_x_list [i] + m_x_dis, uppp + m_y_dis, m_sprite_list [i].transform.localPosition.z);
				}
				transform.localScale = new Vector3 (ss, ss, 1);
			}
		}
		// Drop phase: the widget moves from m_up_dis to m_up1_dis and fades from alpha 1 to 0.
		// When it ends, set_number(-1) hides the sprites, and all timers are -1 again.
		if(m_drop_tick > 0){
			m_drop_tick -= Time.deltaTime;
			if (m_drop_tick <= 0) {
				m_drop_tick = -1;
				set_number (-1);
			} else {
				float upp = Mathf.Lerp (m_up_dis, m_up1_dis, 1 - m_drop_tick / m_drop_time);
				float aa = Mathf.Lerp (1, 0, 1 - m_drop_tick / m_drop_time);
				for (int i = 0; i < m_sprite_list.Count; ++i){
					m_sprite_list [i].transform.localPosition = new Vector3 (m_x_list [i] + m_x_dis, upp + m_y_dis, m_sprite_list [i].transform.localPosition.z);
					m_sprite_list [i].alpha = aa;
				}
			}
		}
		if (m_sprite != null) {
			if (m_target_go == null) {
				Debug.LogWarning ("TargeGo is null");
				return;
			}
			// m_target_go holds the world anchor. The model's head height plus m_base_up lifts the
			// point above the sprite before projecting it to screen space.
			Vector3 pos = MainCamera.GetSingle ().mCamera.WorldToScreenPoint (m_target_go.transform.position + new Vector3 (0, m_sprite.GetModelInfo().head_y + m_base_up, 0));

			transform.localPosition = pos * m_screen_offset;
		}
	}


	/// <summary>
	/// A negative _number clears the digits and hides every sprite. Otherwise the number is split
	/// into decimal digits, most significant first. For 305, the count loop goes 305→30→3→0, giving
	/// count 3, and the digits become 305/100=3, 5/10=0, 5/1=5, so the result is [3,0,5]. Zero
	/// yields the single digit 0.
	/// </summary>
	void set_number(int _number, int _spec=0)
	{
		m_screen_offset = 1f / UIdef.GetAdjustOffset ();
		if(_number < 0){
			m_number_list.Clear ();
			foreach (UISprite sp in m_sprite_list)
				sp.enabled = false;
			return;
		}
		m_number = _number;
		if (m_number >= 0) {
			m_number_list.Clear ();
			// A negative _spec is put ahead of the digits, so its sprite name becomes m_pre
			// followed by "-1".
			if(_spec < 0)
				m_number_list.Add (_spec);
			int n = m_number;
			int count = 0;
			do{
				n = n / 10;
				count++;
			}while(n > 0);

			n = m_number;
			for(int i = 0; i < count; ++i){
				int num = n / (int)Mathf.Pow (10f, (float)(count - 1 - i));
				m_number_list.Add (num);
				n -= num * (int)Mathf.Pow (10f, (float)(count - 1 - i));
			}

			// The pool is grown by cloning Pref under the same parent; it is never shrunk.
			if (m_sprite_list.Count < m_number_list.Count) {
				int count1= m_number_list.Count - m_sprite_list.Count;
				for (int i = 0; i < count1; ++i) {
					GameObject go = GameObject.Instantiate (Pref.gameObject) as GameObject;
					go.transform.parent = Pref.transform.parent;
					m_sprite_list.Add (go.GetComponent<UISprite> ());
					m_x_list.Add (0);
				}
			}
			for(int i = 0; i < m_sprite_list.Count; ++i){
				if(i < m_number_list.Count){
					m_sprite_list[i].alpha = 1;
					m_sprite_list[i].enabled = true;
					// The sprite name is the prefix plus the digit, e.g. "Num3".
					AtlasBank.Instance.SetSprite(m_sprite_list[i], m_pre + m_number_list[i], AtlasBank.ATALSTYPE.FIGHTUI);
					m_sprite_list[i].MakePixelPerfect();
					m_sprite_list[i].color = m_color;
				}
				else{
					m_sprite_list[i].enabled = false;
				}
			}

			// The start x is minus half the sum of the full widths, but each digit advances by
			// only 0.75 of its width, so neighbours overlap. For two 20-wide digits, they sit at
			// -20 and -5.
			float x = 0;
			for (int i = 0; i < m_number_list.Count; ++i)
				x += m_sprite_list [i].width;

			x *= -0.5f;
			for (int i = 0; i < m_number_list.Count; ++i) {
				m_sprite_list [i].transform.localPosition = new Vector3 (x, 0, 0);
				m_x_list [i] = x;
				x += m_sprite_list [i].width * 0.75f;
			}
		}
	}

	/// <summary>
	/// For self targets: red, smaller scales, and crit is ignored. For others: larger scales, and
	/// crit multiplies every scale by 1.8 and switches to the crit timings. _skill picks the
	/// "CritNum" prefix. Each scale gets its own random 1–1.2 factor.
	/// </summary>
	void SetHurt(int _p, bool _baoji, bool _self, bool _skill)
	{
		transform.localScale = Vector3.one;
		m_time = m_normal_time;
		m_show_time = m_noraml_show_time;
		m_drop_time = m_normal_drop_time;
		if (_self) {
			m_color = new Color(255f / 255f, 30f / 255f, 30f / 255f);
			m_scale_max = mc_s_scale_max * Random.Range(1f, 1.2f);
			m_scale_min = mc_s_scale_min * Random.Range(1f, 1.2f);
			m_scale_min1 = mc_s_scale_min1 * Random.Range(1f, 1.2f);
			m_pre = "Num";
		}
		else{
			m_scale_max = mc_m_scale_max * Random.Range(1f, 1.2f);
			m_scale_min = mc_m_scale_min * Random.Range(1f, 1.2f);
			m_scale_min1 = mc_m_scale_min1 * Random.Range(1f, 1.2f);
			if(_baoji){
				m_scale_max *= 1.8f;
				m_scale_min *= 1.8f;
				m_scale_min1 *= 1.8f;

				m_time = m_crit_time;
				m_show_time = m_crit_show_time;
				m_drop_time = m_crit_drop_time;
			}
			if(_skill){
				m_color = Color.white;
				m_pre = "CritNum";
			}
			else{
				m_color = Color.white;
				m_pre = "Num";
			}
		}
		set_number (_p);

		m_tick = m_time;
	}

	/// <summary>
	/// Positive changes are shown in green, with the extra -1 entry in front of the digits. Each
	/// scale gets a random factor between 0.8 and 1; crit multiplies the scales by 1.8 and uses the
	/// crit timings.
	/// </summary>
	void SetUp(int _p, bool _crit)
	{
		m_pre = "Num";
		m_color = new Color(10f / 255, 255f / 255, 30f / 255);
		transform.localScale = Vector3.one;
		set_number (_p, -1);
		m_scale_max = mc_m_scale_max * Random.Range(mc_s_scale_min1, 1f);
		m_scale_min = mc_m_scale_min * Random.Range(mc_s_scale_min1, 1f);
		m_scale_min1 = mc_m_scale_min1 * Random.Range(mc_s_scale_min1, 1f);
		if (_crit) {
			m_scale_max *= 1.8f;
			m_scale_min *= 1.8f;
			m_scale_min1 *= 1.8f;
			m_time = m_crit_time;
			m_show_time = m_crit_show_time;
			m_drop_time = m_crit_drop_time;
		}
		else{
			m_time = m_normal_time;
			m_show_time = m_noraml_show_time;
			m_drop_time = m_normal_drop_time;
		}
		m_tick = m_time;
	}

	/// <summary>
	/// Stops any running animation by resetting all timers. The helper anchor object is created
	/// once and reused. It is unparented, so it stays where the sprite was.
	/// </summary>
	public void SetInfo(ClientSprite _sprite, int _change, bool _crit, bool _skill)
	{
		m_time = m_normal_time;
		m_show_time = m_noraml_show_time;
		m_drop_time = m_normal_drop_time;
		m_show_tick = m_tick = m_drop_tick = -1;
		m_sprite = _sprite;
		if (m_target_go == null) {
			m_target_go = new GameObject ();
		}
		m_target_go.transform.position = _sprite.GetPos ();
		m_target_go.transform.parent = null;
		// The random rise of 5–10 plus horizontal jitter of ±50 and vertical jitter of ±10 keep
		// repeated numbers from stacking exactly. Crit drops rise only 1 more unit; others rise
		// 20–30 more.
		m_up_dis = Random.Range (5f, 10f);
		if(_crit){
			m_up1_dis = m_up_dis + 1;
		}
		else{
			m_up1_dis = m_up_dis + Random.Range (20, 30f);
		}
		m_x_dis = Random.Range (-50f, 50);
		m_y_dis = Random.Range (-10f, 10f);


		// Zero and negative changes go to SetHurt negated, so -120 shows 120 and 0 shows 0.
		if (_change > 0) {
			SetUp (_change, _crit);
		} else {
			SetHurt (-_change, _crit, _sprite.IsSelf(), _skill);
		}
	}

	/// <summary>
	/// Shows a single "font."-prefixed icon. The timings are 0.2 pop, 0.8 show (the value of
	/// mc_s_scale_min1) and 0.4 drop. The scales are not reset here, so the last values set by
	/// SetHurt or SetUp (or the field defaults) apply.
	/// </summary>
	public void SetSpec(ClientSprite _sprite, string _icon, bool _follow = false, bool _dir = true)
	{
		_icon = "font." + _icon;
		m_screen_offset = 1f / UIdef.GetAdjustOffset ();
		m_time = m_normal_drop_time;
		m_show_time = mc_s_scale_min1;
		m_drop_time = 0.4f;
		m_show_tick = m_tick = m_drop_tick = -1;
		m_sprite = _sprite;
		if (m_target_go == null) {
			m_target_go = new GameObject ();
		}
		m_target_go.transform.position = _sprite.GetPos ();
		// When following, the anchor is parented to the sprite's GameObject, so the icon tracks
		// its movement.
		if (_follow) {
			m_target_go.transform.parent = _sprite.GetGo().transform;
		} else {
			m_target_go.transform.parent = null;
		}
		// _dir true makes the icon rise; false uses negative distances, so it moves downward.
		if (_dir) {
			m_up_dis = 5;
			m_up1_dis = 20;
			m_y_dis = -5;
		} else {
			m_up_dis = -5;
			m_up1_dis = -20;
			m_y_dis = 0;
		}
		m_x_dis = 0;
		m_color = Color.white;
		transform.localScale = Vector3.one;
		m_tick = m_time;

		// Every pooled sprite is hidden, then only slot 0 is shown, centred by offsetting it by
		// half its width.
		foreach (UISprite sp in m_sprite_list)
			sp.enabled = false;
		if (m_sprite_list.Count <= 0) {
			GameObject go = GameObject.Instantiate (Pref.gameObject) as GameObject;
			go.transform.parent = Pref.transform.parent;
			m_sprite_list.Add (go.GetComponent<UISprite> ());
			m_x_list.Add (0);
		}
		AtlasBank.Instance.SetSprite (m_sprite_list [0], _icon, AtlasBank.ATALSTYPE.FIGHTUI);
		m_sprite_list [0].MakePixelPerfect ();
		m_sprite_list [0].transform.localPosition = new Vector3 (-m_sprite_list [0].width * 0.5f, 0, 0);
		m_sprite_list [0].alpha = 1f;
		m_sprite_list [0].enabled = true;
		m_sprite_list [0].color = m_color;
		m_x_list [0] = -m_sprite_list [0].width * 0.5f;
	}

	/// <summary>
	/// Maps each listed attack state to its icon name. A state not listed leaves the component
	/// unchanged.
	/// </summary>
	public void SetSpec(ClientSprite _sprite, AttackState _as)
	{
		switch(_as){
			case AttackState.BLOCK:
				SetSpec(_sprite, "standard");
				break;
			case AttackState.DODGE:
				SetSpec(_sprite, "Fending");
				break;
			case AttackState.MISS:
				SetSpec(_sprite, "miss");
				break;
			case AttackState.MIAN_YI:
				SetSpec(_sprite, "Immunity");
				break;
			case AttackState.XI_SHOU:
				SetSpec(_sprite, "Absorption");
				break;
			case AttackState.DING_SHEN:
				SetSpec(_sprite, "dingshen");
				break;
			case AttackState.FANG_YU_JIANG_DI:
				SetSpec(_sprite, "fangyujiangdi");
				break;
			case AttackState.FANG_YU_TI_SHEN:
				SetSpec(_sprite, "fangyutishen");
				break;
			case AttackState.GONG_JI_JIANG_ID:
				SetSpec(_sprite, "gongjijiangdi");
				break;
			case AttackState.GONG_JI_TI_SHEN:
				SetSpec(_sprite, "gongjitishen");
				break;
			case AttackState.KONG_JU:
				SetSpec(_sprite, "kongju");
				break;
			case AttackState.LIU_XUE:
				SetSpec(_sprite, "liuxue");
				break;
			case AttackState.SHAN_BI_TI_SHEN:
				SetSpec(_sprite, "shanbitisheng");
				break;
			case AttackState.SHAN_BI_JIANG_DI:
				SetSpec(_sprite, "shanbijiangdi");
				break;
			case AttackState.SU_DU_JIANG_DI:
				SetSpec(_sprite, "sudujiangdi");
				break;
			case AttackState.SU_DU_TI_SHEN:
				SetSpec(_sprite, "sudutisheng");
				break;
			case AttackState.XUAN_YUN:
				SetSpec(_sprite, "xuanyun");
				break;
			case AttackState.ZHI_LIAO_TI_SHEN:
				SetSpec(_sprite, "zhiliaotisheng");
				break;
			case AttackState.ZHI_LIAO_JIANG_DI:
				SetSpec(_sprite, "zhiliaojiangdi");
				break;
			case AttackState.ZHI_MANG:
				SetSpec(_sprite, "zhimang");
				break;
			case AttackState.ZHONG_DU:
				SetSpec(_sprite, "zhongdu");
				break;
			case AttackState.ZHUO_SHAO:
				SetSpec(_sprite, "zhuoshao");
				break;
		}
	}

	/// <summary>
	/// Returns this object to ResMgr and destroys the helper anchor created by SetInfo or SetSpec.
	/// </summary>
	public void Release()
	{
		ResMgr.GetSingle().ReleaseUnit (gameObject);
		if (m_target_go != null) {
			Destroy(m_target_go);
		}
	}
}
