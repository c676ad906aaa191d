/*
 * On enable, sets the world z to ZOffset and keeps x and y.
 */
using UnityEngine;

public class ToPositiveZ : MonoBehaviour {
    public float ZOffset = 20;

	void OnEnable ()
	{
		transform.position = new Vector3(transform.position.x,transform.position.y,ZOffset);
	}
}
