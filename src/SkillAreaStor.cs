/*
 * Draws a sector outline. Both edge lines are stretched to the radius on z and turned by half the
 * angle each way, so 90 gives -45 and +45.
 */
using UnityEngine;

public class SkillAreaStor : MonoBehaviour
{
	public GameObject left_line;
	public GameObject right_line;

	void Start()
	{
	}

	void Update()
	{

	}

	public void SetInfo(float _banjing, float _deg)
	{
		Transform t_trans = left_line.transform;

		Vector3 t_scale_v3 = new Vector3(1, 1, _banjing);

		right_line.transform.localScale = t_scale_v3;
		t_trans.localScale = t_scale_v3;

		left_line.transform.localRotation = Quaternion.Euler(0, -_deg * 0.5f, 0);
		right_line.transform.localRotation = Quaternion.Euler(0, _deg * 0.5f, 0);
	}
}
