/*
 * Rotates the object each frame by mSpeed degrees per second on each axis.
 */
using UnityEngine;
 
public class AutoRotate : MonoBehaviour
{
	public Vector3 mSpeed;
 
	void Start ()
    {
	}
 
	void Update ()
    {
		transform.Rotate(mSpeed * Time.deltaTime);
 
	}
}
