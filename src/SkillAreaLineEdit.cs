/*
 * Edits three skill distances: attack (t_a[1]), guide (a_a) and search (s_a). Each has a bar that
 * writes into the JDNSkillSub and redraws a SkillAreaLine from the self sprite. SetInfo stores the
 * engine, sprites and skill, then calls Reset. With _force set, Reset places the sprites, decides
 * whether the skill is free of a target limit, and loads the bars from the skill. Reset always
 * aligns the attack line with the self sprite and sends both sprite positions to the CoreEngine.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillAreaLineEdit : MonoBehaviour
{
	public GameObject m_free_go;
	public ToolUiBar m_attack_dis_bar;
	public ToolUiBar m_guide_dis_bar;
	public ToolUiBar m_search_dis_bar;

	JDNSkillSub m_skill;
	ClientSprite m_self;
	ClientSprite m_target;
	SkillAreaLine m_attack_dis_arrow;
	public UIToggle m_attack_tog;

	SkillAreaLine m_guide_dis_arrow;
	public UIToggle m_guide_tog;

	SkillAreaLine m_search_dis_arrow;
	public UIToggle m_search_tog;

	CoreEngine m_core;

	bool m_free = true;
	void Start()
	{
		// Each bar is wired to the handler that stores its value in the skill and redraws its
		// line.
		m_attack_dis_bar.BoundDel(_v => attack_dis_change(_v));
		m_guide_dis_bar.BoundDel(_v => guide_dis_change(_v));
		m_search_dis_bar.BoundDel(_v => search_dis_change(_v));
	}

	void Update()
	{
	}

	public void SetInfo(CoreEngine _core, ClientSprite _self, ClientSprite _target, JDNSkillSub _skill, bool _force)
	{
		m_core = _core;
		m_self = _self;
		m_target = _target;
		m_skill = _skill;
		Reset(_force);
	}

	void Reset(bool _force)
	{
		// The attack line is shared from SkillHelpMo, and the guide and search lines are cloned
		// from it once, under the same parent.
		if(m_attack_dis_arrow == null)
		{
			m_attack_dis_arrow = SkillHelpMo.GetSingle().m_dis_line;
			m_guide_dis_arrow = Instantiate(m_attack_dis_arrow.gameObject).GetComponent<SkillAreaLine>();
			m_guide_dis_arrow.transform.parent = m_attack_dis_arrow.transform.parent;
			m_guide_dis_arrow.transform.localScale = Vector3.one;
			m_guide_dis_arrow.transform.localPosition = m_attack_dis_arrow.transform.localPosition;

			m_search_dis_arrow = Instantiate(m_attack_dis_arrow.gameObject).GetComponent<SkillAreaLine>();
			m_search_dis_arrow.transform.parent = m_attack_dis_arrow.transform.parent;
			m_search_dis_arrow.transform.localScale = Vector3.one;
			m_search_dis_arrow.transform.localPosition = m_attack_dis_arrow.transform.localPosition;
		}

		m_free = true;
		if (_force)
		{
			if (SkillMaker.GetSingle().createMode)
			{
				m_self.GetGo().transform.localPosition = new Vector3(0.4f, 0, 0.11f);
				m_self.GetGo().transform.localRotation = Quaternion.Euler(new Vector3(0, -14.3f, 0));
				m_self.GetGo().transform.localScale = Vector3.one * 0.65f;
			}
			else
			{
				m_self.GetGo().transform.position = Vector3.zero;
			}
			// The target is placed on x at a_a times 0.01, so a_a 300 gives x 3.
			m_target.GetGo().transform.position = new Vector3(m_skill.a_a * 0.01f, 0, 0);

			// Only an ATTACK take type with a target limit other than NONE in t_a[0] makes the
			// skill not free.
			if (m_skill.t_t == (int)Ff2.Core.Data.Net.SkillTakeType.ATTACK)
			{
				var type = (Ff2.Core.Data.Net.SkillTakeTargetLimit)m_skill.t_a[0];
				//limit
				if (type != Ff2.Core.Data.Net.SkillTakeTargetLimit.NONE)
				{
					m_free = false;
				}
			}

			if (m_free)
			{
				m_free_go.SetActive(true);
				m_attack_dis_bar.gameObject.SetActive(false);
				// In free mode the target is moved to x 3, replacing the position set from a_a.
				m_target.GetGo().transform.position = new Vector3(3, 0, 0);
			}
			else
			{
				m_free_go.SetActive(false);
				m_attack_dis_bar.gameObject.SetActive(true);
				m_attack_dis_bar.SetValue(m_skill.t_a[1]);
				attack_dis_change(m_skill.t_a[1]);
			}
	
			m_guide_dis_bar.SetValue(m_skill.a_a);
			guide_dis_change(m_skill.a_a);

			m_search_dis_bar.SetValue(m_skill.s_a);
			search_dis_change(m_skill.s_a);

			ArrowShowB();
		}

		if (!SkillMaker.GetSingle().createMode)
		{
			m_self.LookAt(m_target);
		}
		// The attack line follows the self sprite here. The guide and search lines are placed when
		// their change handlers call SetInfo.
		m_attack_dis_arrow.transform.position = m_self.GetGo().transform.position;
		m_attack_dis_arrow.transform.rotation = m_self.GetGo().transform.rotation;

		sync_pos();
	}

	void attack_dis_change(float _dis, string _flag = "de")
	{
		m_skill.t_a[1] = (int)_dis;
		m_attack_dis_arrow.SetInfo(m_self.GetGo(), m_skill.t_a[1]);
	}

	/// <summary>
	/// Builds a position-and-forward message for self and target and passes both to the core
	/// engine's Update with this frame's delta time.
	/// </summary>
	void sync_pos()
	{
		DmEditSetPos self_move = new DmEditSetPos(m_self.GetID(), m_self.GetGo().transform.position, m_self.GetGo().transform.forward);
		DmEditSetPos target_move = new DmEditSetPos(m_target.GetID(), m_target.GetGo().transform.position, m_target.GetGo().transform.forward);
		List<IDriveMsg> t_list = new List<IDriveMsg>();
		t_list.Add(self_move);
		t_list.Add(target_move);
		m_core.Update(Time.deltaTime, t_list);
	}

	void guide_dis_change(float _dis, string _flag = "")
	{
		// The value is stored even when there is no target; only the redraw needs one.
		m_skill.a_a = (int)_dis;
		if (m_target != null)
		{
			m_guide_dis_arrow.SetInfo(m_self.GetGo(), m_skill.a_a);
		}
	}

	void search_dis_change(float _dis, string _flag = "")
	{
		m_skill.s_a = (int)_dis;
		if (m_target != null)
		{
			m_search_dis_arrow.SetInfo(m_self.GetGo(), m_skill.s_a);
		}
	}


	public void ArrowShowB()
	{
		// The attack line shows only when the skill is not free and its toggle is on.
		if(!m_free && m_attack_tog.value)
		{
			m_attack_dis_arrow.gameObject.SetActive(true);
		}
		else
		{
			m_attack_dis_arrow.gameObject.SetActive(false);
		}
		m_guide_dis_arrow.gameObject.SetActive(m_guide_tog.value);
		m_search_dis_arrow.gameObject.SetActive(m_search_tog.value);
	}
}
