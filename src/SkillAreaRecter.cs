/*
 * Scales a rectangle root to width _w on x and length _l on z.
 */
using UnityEngine;

public class SkillAreaRecter : MonoBehaviour
{
	public Transform m_root;

	void Start()
	{
	}

	void Update()
	{

	}

	public void SetInfo(float _w, float _l)
	{
		m_root.localScale = new Vector3(_w, 1, _l);
	}
}
