/*
 * Portal node that moves any object tagged Player to the position of the linked Transfer, on
 * either trigger or collision contact. Both callbacks log, then share TransferToTarget.
 */
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 场景传送门节点
/// </summary>
public class Transfer : MonoBehaviour
{
	public Transfer target;
	public string targetScene;
	public void OnTriggerEnter(Collider collider)
	{
		Debug.LogError("OnTriggerEnter");
		if (collider.gameObject.tag=="Player")
		{
			TransferToTarget(collider.gameObject);		
		}
	}
	public void OnCollisionEnter(Collision collision)
	{
		Debug.LogError("OnCollisionEnter");
		if (collision.gameObject.tag=="Player")
		{
			TransferToTarget(collision.gameObject);		
		}
	}
	public void TransferToTarget(GameObject go)
	{
		// Only a linked target moves the object; its position changes while its rotation stays as
		// it was.
		if (target!=null)
		{
			go.transform.position = target.transform.position;
		}
		else if (!string.IsNullOrEmpty(targetScene))
		{

		}
	}
	void Update ()
	{
		
	}

	public void OnDrawGizmos()
	{
	}
}
