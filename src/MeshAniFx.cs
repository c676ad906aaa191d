/*
 * Plays a delayed effect on this object. After DelayTime seconds it shows its direct children,
 * sets the begin scale and colour, and plays the Animation. Over FadeInTime it then scales toward
 * FinishScale and ends on the finish colour. A separate DesTime countdown destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshAniFx : MonoBehaviour
{

	public float DelayTime = 1.0f;
	public float FadeInTime = 1.0f;
	public float FinishScale = 1.0f;
	public float DesTime = -1;
	
	Animation m_ani;
	List<GameObject> m_sub_list = new List<GameObject>();
	
	void Start()
	{
		m_ani = transform.GetComponent<Animation>();
		// GetComponentInChildren<Transform> returns this object's own Transform, and enumerating
		// it yields only its direct children, which stay hidden until the delay ends.
		foreach(Transform tt in this.transform.GetComponentInChildren<Transform>())
		{
			m_sub_list.Add(tt.gameObject);
			tt.gameObject.SetActive(false);
		}

		mFadeTick = FadeInTime;
		if(DelayTime <= 0)
		{
			DelayTime = Mathf.Epsilon;
		}
	}

	float mFadeTick = 0;
	
	// Update is called once per frame
	void Update () {
		if(DelayTime > 0)
		{
			DelayTime -= Time.deltaTime;
			if(DelayTime <= 0)
			{
				for(int i=0;i<m_sub_list.Count;i++)
				{
					m_sub_list[i].gameObject.SetActive(true);
				}
				gameObject.transform.localScale = new Vector3(BeginScale,BeginScale,BeginScale);

                m_mat.SetColor("_MainColor", BeginColor);

				DelayTime = -1;
				
				m_ani.Play();
			}
		}
		else
		{
			if(mFadeTick > 0)
			{
				mFadeTick -= Time.deltaTime;
				if(mFadeTick <= 0)
				{
					gameObject.transform.localScale = new Vector3(FinishScale,FinishScale,FinishScale);
                    m_mat.SetColor("_MainColor", FinishColor);
					mFadeTick = -1;
				}
				else
				{
					// With FadeInTime 1, BeginScale 0.5, FinishScale 1 and 0.25 left, t is 0.75
					// and the scale is 0.875. Colour is not blended.
					float ss = Mathf.Lerp(BeginScale,FinishScale,1-mFadeTick/FadeInTime);
					gameObject.transform.localScale = new Vector3(ss,ss,ss);
				}
			}
		}

		// Counts from the first frame regardless of DelayTime. The default of -1 never destroys.
		if(DesTime > 0)
		{
			DesTime -= Time.deltaTime;
			if(DesTime <= 0)
			{
				DesTime = -1;
				Destroy(this.gameObject);
			}
		}
	}

    public float BeginScale;
    public Color BeginColor;
    public Color FinishColor;
    public Material m_mat;

}
