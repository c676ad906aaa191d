/*
 * Lays out one row of the sweep results as an AWARD, TAIL or EXTERN row. RiskFastAwardInfo carries
 * the row's data. SetInfo stores the mode, fills labels or pooled item views, sizes the
 * BoxCollider and computes two vertical offsets returned by GetPosOffset and GetScollPosOffset.
 * Begin then reveals the root for the stored mode and optionally plays its animation. For TAIL
 * rows it also uses a shared light object, which Update keeps on this row's position. SetInfo must
 * come before Begin, which reads the mode and light it stores.
 */
using System;
using GameCore;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// index numbers AWARD rows from 0. item_list serves AWARD and EXTERN, the totals serve TAIL, and
/// the light pair serves TAIL's effect.
/// </summary>
public class RiskFastAwardInfo
{
	public int index;
	public RiskFastAwardUnitMode mode;
	public List<ItemModel> item_list;
	public int total_money;
	public int total_exp;
	public GameObject LightGo;
	public UIAnimController LightAni;
}

public class RiskFastAwardUnit : MonoBehaviour
{
	public Transform m_award_root;
	public Transform m_extern_award_root;
	public UILabel m_num_label;
	public GameObject m_normal_root;
	public GameObject m_tail_root;
	public GameObject m_extern_root;
	public UILabel m_total_money_label;
	public UILabel m_total_exp_label;

	public UIAnimController m_normal_ani;
	public UIAnimController m_award_ani;
	public UIAnimController m_extern_ani;

	private Vector3 m_pos_offset;
	private Vector3 m_scoll_pos_offset;
	private RiskFastAwardUnitMode m_current_mode;

	/// <summary>
	/// Item view pool shared by AWARD and EXTERN; surplus views are hidden, not destroyed.
	/// </summary>
	private List<ItemView> m_view_list = new List<ItemView>();

	private GameObject m_light_go;
	private UIAnimController m_light_ani;

	void Start()
	{

	}

	/// <summary>
	/// Keeps the shared light object on this row while the list moves.
	/// </summary>
	void Update()
	{
		if (m_light_go != null)
		{
			m_light_go.transform.position = transform.position;
		}
	}

	/// <summary>
	/// Shows the normal root only when all three mode roots are hidden; if any is visible it does
	/// nothing.
	/// </summary>
	public void FixBug()
	{
		if (m_normal_root.activeSelf)
		{
			return;
		}

		if (m_tail_root.activeSelf)
		{
			return;
		}

		if (m_extern_root.activeSelf)
		{
			return;
		}

		m_normal_root.SetActive(true);
	}

	/// <summary>
	/// In TAIL mode with _play_fx true, the light object is used, so LightGo and LightAni must have
	/// been supplied.
	/// </summary>
	public void Begin(bool _play_fx)
	{
		switch (m_current_mode)
		{
			case RiskFastAwardUnitMode.AWARD:
				m_normal_root.SetActive(true);
				if (_play_fx)
				{
					m_normal_ani.Play(null);
				}
				break;
			case RiskFastAwardUnitMode.TAIL:
				m_tail_root.SetActive(true);
				if (_play_fx)
				{
					m_light_go.transform.position = transform.position;
					m_light_go.SetActive(true);
					m_award_ani.Play(null);
					m_light_ani.Play(null);
				}
				break;
			case RiskFastAwardUnitMode.EXTERN:
				m_extern_root.SetActive(true);
				if (_play_fx)
				{
					m_extern_ani.Play(null);
				}
				break;
		}
	}

	/// <summary>
	/// Hides all three roots first, so nothing shows until Begin.
	/// </summary>
	public void SetInfo(RiskFastAwardInfo _info)
	{
		m_current_mode = _info.mode;
		m_tail_root.SetActive(false);
		m_normal_root.SetActive(false);
		m_extern_root.SetActive(false);
		m_light_go = _info.LightGo;
		m_light_ani = _info.LightAni;

		switch (_info.mode)
		{
			case RiskFastAwardUnitMode.AWARD:
				// The run number is shown 1-based.
				m_num_label.text = StaticDataMgr.GetStr("StageClearNumTiper", _info.index + 1);

				for (int i = 0; i < _info.item_list.Count; i++)
				{
					if (i >= m_view_list.Count)
					{
						GameObject temp_item = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit");
						ItemView temp_script = temp_item.GetComponent<ItemView>();
						m_view_list.Add(temp_script);
					}

					// Items sit in a four-column grid, 85 across and 75 down; i = 5 lands at
					// column 1, row 1, i.e. (85, -75).
					int x_index = i % 4;
					int y_index = i / 4;
	
					m_view_list[i].transform.parent = m_award_root;
					m_view_list[i].transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
					m_view_list[i].transform.localPosition = new Vector3(x_index * 85, -y_index * 75, 0);
					m_view_list[i].Initialize(_info.item_list[i]);
					m_view_list[i].gameObject.SetActive(true);
				}

				for (int i = _info.item_list.Count; i < m_view_list.Count; i++)
				{
					m_view_list[i].gameObject.SetActive(false);
				}

				// Height uses Count/4 + 1 rows of 85 plus 15: 3 items give 100, 4 give 185. The
				// center moves down by a quarter of the height.
				float box_high = (_info.item_list.Count / 4 + 1) * 85 + 15;

				gameObject.GetComponent<BoxCollider>().size = new Vector3(351, box_high, 0);
				gameObject.GetComponent<BoxCollider>().center = new Vector3(0, -box_high * 0.25f, 0);

				// (Count - 1)/4 + 1 is the row count; 4 items give 1 and 5 give 2, and an empty
				// list also gives 1 because C# division truncates. The offset is 75 per row plus
				// 30. With several rows the scroll offset uses 90 per row instead: 2 rows give 180
				// versus 210.
				int item_line_num = (_info.item_list.Count - 1) / 4 + 1;
				m_pos_offset = new Vector3(0, item_line_num * 75 + 30, 0);

				if (item_line_num == 1)
				{
					m_scoll_pos_offset = m_pos_offset;
				}
				else
				{ 
					m_scoll_pos_offset = new Vector3(0, item_line_num * 90 + 30, 0);
				}
				break;
			case RiskFastAwardUnitMode.TAIL:
				gameObject.GetComponent<BoxCollider>().size = new Vector3(351, 106, 0);
				gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 5, 0);

				m_total_money_label.text = _info.total_money.ToString();
				m_total_exp_label.text = _info.total_exp.ToString();

				// TAIL rows have a fixed height, so both offsets are 110.
				m_scoll_pos_offset = m_pos_offset = new Vector3(0, 110, 0);
				break;
			case RiskFastAwardUnitMode.EXTERN:
				gameObject.GetComponent<BoxCollider>().size = new Vector3(351, 106, 0);
				gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 5, 0);

				// New views are first parented under m_award_root and then moved to
				// m_extern_award_root. This grid is 80 by 80.
				for (int i = 0; i < _info.item_list.Count; i++)
				{
					if (i >= m_view_list.Count)
					{
						GameObject temp_item = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit");
						temp_item.transform.parent = m_award_root;
						ItemView temp_script = temp_item.GetComponent<ItemView>();
						m_view_list.Add(temp_script);
					}

					int x_index = i % 4;
					int y_index = i / 4;

					m_view_list[i].transform.parent = m_extern_award_root;
					m_view_list[i].transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
					m_view_list[i].transform.localPosition = new Vector3(x_index * 80, -y_index * 80, 0);
					m_view_list[i].Initialize(_info.item_list[i]);
					m_view_list[i].gameObject.SetActive(true);
				}

				for (int i = _info.item_list.Count; i < m_view_list.Count; i++)
				{
					m_view_list[i].gameObject.SetActive(false);
				}

				// The offset grows 110 per full group of four: 3 items give 30, 4 give 140.
				m_scoll_pos_offset = m_pos_offset = new Vector3(0, _info.item_list.Count / 4 * 110 + 30, 0);
				break;
		}
	}

	public Vector3 GetPosOffset()
	{
		return m_pos_offset;
	}

	public Vector3 GetScollPosOffset()
	{
		return m_scoll_pos_offset;
	}
}
