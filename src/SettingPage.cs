/*
 * Binds the settings panel toggles to DebugConfiger: Start copies team AI, monster AI and music
 * state into the toggles, and each Switch method writes one toggle's value back.
 */
using UnityEngine;

public class SettingPage : MonoBehaviour
{
	public GameObject root;
	public TweenPosition m_twwen;
	public UILabel root_button_label;
	public UIToggle team_ai_t;
	public UIToggle monster_ai_t;
	public UIToggle mini_ui_t;
	public UIToggle sound_t;

	// Use this for initialization
	void Start ()
	{
		team_ai_t.value = DebugConfiger.GetSingle().TeamAI();
		monster_ai_t.value = DebugConfiger.GetSingle().MonsterAI();
		sound_t.value = DebugConfiger.GetSingle().MusicOpen();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SwitchTeamAI()
	{
		DebugConfiger.GetSingle().SetTeamAI(team_ai_t.value);
	}

	public void SwitchMusic()
	{
		DebugConfiger.GetSingle().SetMusic(sound_t.value);
	}

	public void SwitchMonsterAI()
	{
		DebugConfiger.GetSingle().SetMonsterAI(monster_ai_t.value, true);
	}

	public void Close()
	{
		m_twwen.PlayReverse();
	}

	public void Open()
	{
		root.SetActive(true);
		// Root is activated before the tween plays; Close only reverses the tween and leaves root
		// active.
		m_twwen.PlayForward();
	}
}
