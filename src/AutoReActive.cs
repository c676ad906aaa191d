/*
 * After a random wait of InDevMinTime to InDevMaxTime seconds, turns Target off and back on, then
 * waits again; the timer stops for good once Target is found null.
 */
using UnityEngine;

public class AutoReActive : MonoBehaviour
{
#region field 
	public GameObject Target;
	
	public float InDevMinTime = 3.0f;
	
	public float InDevMaxTime = 10.0f;
	
	private float m_indev_tick = -1.0f;
#endregion
	
#region MonoBehaviour	
	// Use this for initialization
	void Start ()
	{
		m_indev_tick = Random.Range(InDevMinTime,InDevMaxTime);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_indev_tick > 0.0f)
		{
			m_indev_tick -= Time.deltaTime;
			
			if(m_indev_tick <= 0.0f)
			{
				if(Target != null)
				{
					// Turning it off first makes the following SetActive(true) re-run its enable
					// even when it was already active.
					Target.SetActive(false);
					Target.SetActive(true);
				
					m_indev_tick = Random.Range(InDevMinTime,InDevMaxTime);
				}else{
					m_indev_tick = -1.0f;
				}
			}
		}
	}
#endregion	
}
