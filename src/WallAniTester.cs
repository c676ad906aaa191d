/*
 * Plays the assigned animation's default clip whenever P is pressed, for trying out wall
 * animations.
 */
using UnityEngine;

public class WallAniTester : MonoBehaviour 
{
	public Animation ani;

	void Start ()
	{
	}
	
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.P) && null != ani)
		{
			ani.Play();
		}
	}
}
