using UnityEngine;

/// <summary>
/// Camera node marker holding keep and out times. Its gizmo draws a view frustum from the node's
/// transform.
/// </summary>
public class MmCameraNode : MonoBehaviour
{
	public float keep_time;
	public float out_time;
	
	// Use this for initialization
	void Start()
	{
	    
	}
	
	// Update is called once per frame
	void Update()
	{
	    
	}
	
	public void OnDrawGizmos()
	{
		Matrix4x4 mm = new Matrix4x4();
		mm.SetTRS(transform.position, transform.rotation, transform.lossyScale);
		Gizmos.matrix = mm;	
		// The arguments are a 60-degree field of view, near 1, far 100 and a 4:3 aspect ratio.
		Gizmos.DrawFrustum(Vector3.zero, 60f, 1f, 100f, 1.3333334f);
	}
}
