/*
 * Base for skill-effect editor panels, which keep a panel GameObject and the effect info being
 * edited. Close writes the UI back through RefreshData before hiding the panel.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public abstract class EditSkillEffect
{
	protected GameObject m_raw_go;

	protected SkillEffectInfo m_raw_info;

	public EditSkillEffect(GameObject _go)
	{
		m_raw_go = _go;
	}

	public GameObject GetGo()
	{
		return m_raw_go;
	}

	virtual public void Show(SkillEffectInfo _info)
	{
		m_raw_info = _info;
		m_raw_go.SetActive(true);
	}

	virtual public void Close()
	{
		RefreshData();
		m_raw_go.SetActive(false);
		GlMgr.GetSingle().CloseAll();
	}

	public abstract void RefreshData();

	public abstract void Update();
}
