/*
 * Shows a tier or star gain for an arena score, with a timer that returns to the previous page.
 * SetInfo resolves the old and new rank entries through ArenaState.GetDuanweiByScore. It then
 * plays the tier animation, the star animation or both, and sets the countdown. Update counts the
 * timer down each frame.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class DuanWeiUpPage : View {
	public UIAnimController m_begin_ani;
	public UIAnimController m_star_ani;
	
	public UISprite m_new_sprite;
	public UISprite m_old_sprite;
	
	public ArenaDuanweiUnit m_unit;
	
	private int m_new_s;
	
	public GameObject m_star_fx_go;
	
	public override bool FullScreen {
		get {
			return false;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// A value of -1 means no countdown is running. A tier change uses the long time (4 s), and a
	/// change in stars alone uses the short time (2.5 s).
	/// </summary>
	private float m_over_tick = -1.0f;
	private float m_over_l_time = 4.0f;
	private float m_over_s_time = 2.5f;
	
	// Update is called once per frame
	void Update () {
		if (m_over_tick > 0.0f) {
			m_over_tick -= Time.deltaTime;
			if (m_over_tick <= 0) {
				m_over_tick = -1.0f;
				Single<UIHandler>.Instance.ShowLastPage();
			}
		}
	}
	
	public override void RefreshView ()
	{
		base.RefreshView ();
	}
	
	public void SetInfo(int _old_s, int _new_s) {
		m_unit.SetScore(_new_s);
		m_new_s = _new_s;
		var _old = ArenaState.GetDuanweiByScore(_old_s);
		var _new = ArenaState.GetDuanweiByScore(_new_s);
		// Sprite names are "lv0" followed by the tier value.
		m_old_sprite.spriteName = "lv0" + _old.duanwei;
		m_new_sprite.spriteName = "lv0" + _new.duanwei;
		var _is_up = false;
		if (_old.duanwei != _new.duanwei) {
			m_begin_ani.Play();
			m_over_tick = m_over_l_time;
			_is_up = true;
		}
		if (_old.star != _new.star) {
			// The star list is indexed from 0, so the new star count minus one selects the star
			// being gained. That star is hidden at alpha 0 and then animated in.
			m_star_ani.m_animDatas[0].m_target = m_unit.m_star_coll[_new.star - 1].gameObject;
			m_star_fx_go.transform.parent = m_unit.m_star_coll[_new.star - 1].transform.parent;
			m_star_fx_go.transform.localPosition = new Vector3(30.0f, -35.0f, 0.0f);
			m_unit.m_star_coll[_new.star - 1].alpha = 0.0f;
			m_star_ani.Play(null, 0.5f);
			// If neither the tier nor the star changed, the countdown keeps its earlier value.
			if (!_is_up) {
				m_over_tick = m_over_s_time;
			}
		}
		Debug.Log(string.Format("Old DuanWei:{0} Star:{1}", _old.duanwei, _old.star)); 
		Debug.Log(string.Format("New DuanWei:{0} Star:{1}", _new.duanwei, _new.star));
	}
}
