using UnityEngine;

public class AutoDes : MonoBehaviour
{
#region field
	public float m_des_time = 2.0f;
#endregion
	
#region MonoBehaviour	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_des_time > 0.0f)
		{
			m_des_time -= Time.deltaTime;
			
			if(m_des_time <= 0.0f)
			{
				m_des_time = -1.0f;	
				
				Destroy(gameObject);
			}
		}
	}
#endregion	
}
