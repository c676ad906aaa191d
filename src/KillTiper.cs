/*
 * Shows kill-streak banners one at a time. SetInfo records a streak per name and holds it for a
 * configured delay, during which later calls for the same name only raise its kill count. Update
 * then moves expired entries into a queue, and RefreshOne shows the next queued banner for
 * m_life_time seconds, or hides m_root when the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillTiper : MonoBehaviour
{
	public GameObject m_root;
	public UILabel m_name_label;
	public UILabel m_tip_label;
	public UISprite m_head_sprite;
	public UISprite m_back_sprite;
	public Color[] m_color_list;
	public UIAnimController m_ani;

	/// <summary>
	/// -1 means no banner is showing; a positive value is the seconds the current banner has left.
	/// </summary>
	private float m_life_tick = -1f;
	public float m_life_time = 3f;

	private Queue<KillTiperInfo> m_que = new Queue<KillTiperInfo>();
	private List<KillTiperInfo> m_ready_list = new List<KillTiperInfo>();

	/// <summary>
	/// Scratch list so expired entries are removed from m_ready_list after the scan rather than
	/// during it.
	/// </summary>
	private List<KillTiperInfo> m_del_list = new List<KillTiperInfo>();
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		for (int i = 0; i < m_ready_list.Count; i++)
		{
			if (m_ready_list[i].tick > 0)
			{
				m_ready_list[i].tick -= Time.deltaTime;

				if (m_ready_list[i].tick <= 0)
				{
					m_del_list.Add(m_ready_list[i]);

				}
			}
		}

		if (m_del_list.Count > 0)
		{
			for (int i = 0; i < m_del_list.Count; i++)
			{
				m_que.Enqueue(m_del_list[i]);
				m_ready_list.Remove(m_del_list[i]);
			}

			// Only start a banner when none is showing; otherwise queued entries wait until the
			// current one times out.
			if (m_life_tick == -1)
			{
				RefreshOne();
			}

			m_del_list.Clear();
		}

		if (m_life_tick > 0)
		{
			m_life_tick -= Time.deltaTime;
			if (m_life_tick <= 0)
			{
				m_life_tick = -1;
				RefreshOne();
			}
		}
	}


	public void SetInfo(string _name, int _occ, int _kill)
	{
		for (int i = 0 ; i < m_ready_list.Count; i++)
		{
			// Same name still waiting: the single entry keeps its hold time and just takes the new
			// count, so a quick double then triple shows only the triple.
			if (m_ready_list[i].name == _name)
			{
				m_ready_list[i].kill = _kill;

				return;
			}
		}

		KillTiperInfo info = new KillTiperInfo();
		info.name = _name;
		info.occ = _occ;
		info.kill = _kill;
		// Config value is in milliseconds, e.g. 500 becomes a 0.5 second hold.
		info.tick = StaticDatar.G.m_battleBase_dic["GoodKillDelayTime"].val * 0.001f;

		m_ready_list.Add(info);
	}


	void RefreshOne()
	{

		if (m_que.Count > 0)
		{
			KillTiperInfo info = m_que.Dequeue();
			Play(info);
		}
		else
		{
			m_root.SetActive(false);
		}
	}

	void Play(KillTiperInfo _info)
	{
		// Counts outside 1 to 5 leave the previous label text in place.
		switch (_info.kill)
		{
			case 1: m_tip_label.text = "FIRST BLOOD"; break;
			case 2: m_tip_label.text = "DOUBLE KILL"; break;
			case 3: m_tip_label.text = "TRIPLE KILL"; break;
			case 4: m_tip_label.text = "QUADRA KILL"; break;
			case 5: m_tip_label.text = "PENTA KILL"; break;
		}

		if (_info.kill == 5)
		{
			SoundMgr.GetSingle().play_se("ui_kill_five", false, 0, false);
		}
		else
		{
			SoundMgr.GetSingle().play_se("ui_kill", false, 0, false);
		}

		// The kill count indexes the color list, so it must be from 1 to the list's length.
		m_back_sprite.color = m_color_list[_info.kill - 1];
		m_tip_label.gradientTop = m_color_list[_info.kill - 1];

		m_life_tick = m_life_time;
		m_root.SetActive(true);
		m_name_label.text = _info.name;
		m_head_sprite.spriteName = "zhiye0" + _info.occ;

		if (m_ani != null)
		{
			m_ani.Play();
		}
	}

	public void Clear()
	{
		m_ready_list.Clear();
		m_del_list.Clear();
		m_que.Clear();
		m_life_tick = -1;
		m_root.SetActive(false);
	}
}
