/*
 * Makes a face switch between expressions. After a random 0.1–3 second wait it shows a random
 * FaceTexList texture for 0.2–1 second, then restores NormalTex and waits again; only one timer
 * runs at a time.
 */
using UnityEngine;

public class FaceTest : MonoBehaviour
{
#region field
	private float m_idle_tick = -1.0f;
	private float m_random_tick = -1.0f;
	public Renderer FaceMat;
	public Texture NormalTex;
	public Texture[] FaceTexList;
#endregion
	
#region MonoBehaviour	
	// Use this for initialization
	void Start () {
		m_random_tick = Random.Range(0.1f,3.0f);
	}
	
	// Update is called once per frame
	void Update () {
		if(m_idle_tick > 0.0f)
		{
			m_idle_tick -= Time.deltaTime;
			
			if(m_idle_tick <= 0.0f)
			{
				m_idle_tick = -1.0f;
				
				FaceMat.material.mainTexture = NormalTex;
				
				m_random_tick = Random.Range(0.1f,3.0f);
			}
		}	
		
		if(m_random_tick > 0.0f)
		{
			m_random_tick -= Time.deltaTime;
			
			if(m_random_tick <= 0.0f)
			{
				m_random_tick = -1.0f;
				
				RandomFace();
			}
		}
	}
#endregion	

#region method
	void RandomFace()
	{
		// Integer Random.Range excludes the upper bound, so any index is valid, but the list must
		// not be empty.
		int rand_face = Random.Range(0,FaceTexList.Length);
		
		FaceMat.material.mainTexture = FaceTexList[rand_face];
		
		m_idle_tick = Random.Range(0.2f,1.0f);
	}
#endregion
}
