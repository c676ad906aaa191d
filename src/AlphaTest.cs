/*
 * Pressing P sets each listed object's material render queue back to its shader's own queue.
 */
using UnityEngine;

public class AlphaTest : MonoBehaviour {

	public GameObject[] gos;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.P))
		{
			for(int i = 0;i<gos.Length;i++)
			{	
				gos[i].GetComponent<Renderer>().material.renderQueue = gos[i].GetComponent<Renderer>().material.shader.renderQueue;
			}
		}
	}
}
