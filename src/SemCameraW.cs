/*
 * Moves the main camera to one of two anchor transforms, copying both position and rotation, for a
 * fight view or a normal view.
 */
using UnityEngine;

public class SemCameraW : MonoBehaviour
{
	public Transform normal_trans;
	public Transform fight_trans;

	void Start()
	{
	}

	void Update()
	{
	}

	public void FightB()
	{
		MainCamera.GetSingle().MainTransform.position = fight_trans.transform.position;
		MainCamera.GetSingle().MainTransform.rotation = fight_trans.transform.rotation;
	}

	public void NormalB()
	{
		MainCamera.GetSingle().MainTransform.position = normal_trans.transform.position;
		MainCamera.GetSingle().MainTransform.rotation = normal_trans.transform.rotation;
	}
}
