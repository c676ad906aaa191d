/*
 * An empty marker component whose lifecycle methods do nothing; it only tags a scene object.
 */
using UnityEngine;

/// <summary>
/// MM begin camera.
/// </summary>
public class MmBeginCamera : MonoBehaviour
{    
	private void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	    
	}
}
