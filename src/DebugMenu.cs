/*
 * Keeps debug switches in one lazily created instance. The constructor loads the teammate AI,
 * monster AI and performance-test flags from PlayerPrefs, and their setters write them back.
 * Music, local data and tutorial flags pass straight through to GameCore.Config. Run-map and B-map
 * flags live only in memory. Two small components switch scenes as soon as they start.
 */
using UnityEngine;
public class DebugConfiger
{
	/// <summary>
	/// A missing TeamAI or MonsterAI key counts as on and a missing PerformanceTest key as off;
	/// only a stored 1 means on.
	/// </summary>
	DebugConfiger ()
	{
		m_teammate_ai = PlayerPrefs.GetInt ("TeamAI", 1) == 1;
		m_monster_ai = PlayerPrefs.GetInt ("MonsterAI", 1) == 1;
		m_performance_config=PlayerPrefs.GetInt("PerformanceTest",0)==1;
	}

	private static DebugConfiger m_single;

	public static DebugConfiger GetSingle ()
	{
		if (m_single == null) {
			m_single = new DebugConfiger ();
		}
		return m_single;
	}

	public void Save ()
	{
		HosDiskSaver.GetSingle().Save(false);
	}

	private bool m_local_data;

	public bool TeamAI ()
	{
		return m_teammate_ai;
	}

	public bool MonsterAI ()
	{
		return m_monster_ai;
	}

	private bool m_run_map;

	public bool RunMap ()
	{
		return m_run_map;
	}

	/// <summary>
	/// True if either music or sound is on; SetMusic always sets both together.
	/// </summary>
	public bool MusicOpen ()
	{
		return GameCore.Config.MusicOpen || GameCore.Config.SoundOpen;
	}

	private bool m_performance_config;

	public bool PerformanceConfig()
	{
		return m_performance_config;
	}

	private bool m_teammate_ai = true;

	public void SetTeamAI (bool _ta)
	{
		m_teammate_ai = _ta;
		if (m_teammate_ai) {
			PlayerPrefs.SetInt ("TeamAI", 1);
		} else {
			PlayerPrefs.SetInt ("TeamAI", 0);
		}
	}

	public void SetRunMap (bool _run)
	{
		m_run_map = _run;
	}

	public void SetPerformanceSwitch(bool enable)
	{
		m_performance_config=enable;
		// Also pushes the flag to PerformanceTest.IsEnable, so the change applies to the running
		// session as well as being stored.
		PerformanceTest.IsEnable=enable;
		if(m_performance_config)
		{
			PlayerPrefs.SetInt("PerformanceTest",1);
		}else{
			PlayerPrefs.SetInt("PerformanceTest",0);
		}
	}
	private bool m_monster_ai=true;
	/// <summary>
	/// Passing false for _write changes the flag for this session only and leaves the stored value
	/// as it was.
	/// </summary>
	public void SetMonsterAI (bool _ma,bool _write = true)
	{
		m_monster_ai = _ma;
		if(_write)
		{
		if (m_monster_ai) {
			PlayerPrefs.SetInt ("MonsterAI", 1);
		} else {
			PlayerPrefs.SetInt ("MonsterAI", 0);
		}
		}
	}

	public void SetMusic (bool _ma)
	{
		GameCore.Config.MusicOpen = _ma;
		GameCore.Config.SoundOpen = _ma;
	}
	public void SetDataLocal(bool _ma){
		GameCore.Config.useLocalData = _ma;
	}
	public bool IsOpenGuide{
		get
		{
			return GameCore.Config.openGuide;
		}
		set
		{
			GameCore.Config.openGuide = value;
		}
	}
	public bool GetDataLocal(){
		return GameCore.Config.useLocalData;
	}

	bool m_b_map;
	public bool IsBMap ()
	{
		return m_b_map;
	}

	public void SetBMap ()
	{
		m_b_map = true;
	}
}


public class DoorToFight : MonoBehaviour
{

	void Start ()
	{
		GameMain main = GameMain.GetSingle ();
		if (main != null) {
			GameObject.DestroyImmediate (main.gameObject);
		}
		Application.LoadLevel ("Fight");
	}

	void Update ()
	{

	}
}

public class DoorToRoot : MonoBehaviour
{
	void Start ()
	{
		Application.LoadLevel ("DemoRoot");
	}

	void Update ()
	{

	}

}
