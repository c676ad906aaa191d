/*
 * Timeline unit that counts down its start delay and reports its end mc_extern_time seconds (3 by
 * default) after it.
 */
using UnityEngine;

public class CcBossTiper : CcUnit {
	public float mc_extern_time = 3f;        //附加时长

	void Awake()
	{
		
	}
	public override void BeginAction ()
	{
		base.BeginAction();
		
    }

	void Update()
	{
		if(m_begin_tick >= 0){
			m_begin_tick -= Time.deltaTime;
			if(m_begin_tick <= 0){
				m_begin_tick = -1;

			}
		}
		
	}
	
	public override float GetEndTime ()
	{
		return m_begin_time + mc_extern_time;
	}
}
