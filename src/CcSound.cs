/*
 * Timeline unit that plays the sound effect named by m_sound through SoundMgr once its start delay
 * elapses. It writes debug logs along the way and reports its end one second after the delay.
 */
using UnityEngine;

public class CcSound : CcUnit {
	public string m_sound;       //声音
	private float mc_extern_time = 1f;         //附加时长
	
	void Awake()
	{
		
	}
	public override void BeginAction ()
	{
		base.BeginAction();
		
        Debug.Log("Normal Time:" + m_begin_time);
    }

	void Update()
	{
		if(m_begin_tick >= 0){
			m_begin_tick -= Time.deltaTime;
			if(m_begin_tick <= 0){
				m_begin_tick = -1;
				
				Debug.Log("haowa!");
				SoundMgr.GetSingle().play_se (m_sound, false, 0, false);
			}
		}
		
	}
	
	public override float GetEndTime ()
	{
		return m_begin_time + mc_extern_time;
	}
}
