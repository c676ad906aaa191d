/*
 * Draws a straight distance line from an owner. The tail is stretched along local z, and the head
 * is placed at the end.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class SkillAreaLine : MonoBehaviour
{
	public GameObject head;
	public GameObject tail;

	ObscuredInt m_dis = 100;
	ObscuredFloat offset = 0.01f;

	public float extern_value = 0.5f;

	void Start()
	{
	}

	void Update()
	{
	}

	public void SetInfo(GameObject _ower, int _dis)
	{
		gameObject.transform.position = _ower.transform.position;
		gameObject.transform.rotation = _ower.transform.rotation;

		m_dis = _dis;
		// With offset 0.01, _dis 300 and extern_value 0.5, the tail scale z is 2.5. Its centre
		// sits at z 1.25 and the head at z 3.0, which is _dis times offset.
		tail.transform.localScale = new Vector3(1, 1, (float)offset * m_dis - extern_value);
		tail.transform.localPosition = new Vector3(0, 0, tail.transform.localScale.z * 0.5f);
		head.transform.localPosition = new Vector3(0, 0, tail.transform.localScale.z + extern_value);
	}
}
