using UnityEngine;

/// <summary>
/// Spawn-point marker whose index sets its order and its left or right side in MapEditInfo. In the
/// scene view it draws an icon, a sphere and a bar.
/// </summary>
public class MmBornPos : MonoBehaviour
{
	//Index.
	public int index;
	//Use this for initialization
	void Start()
	{

	}
	
	//Update is called once per frame
	void Update()
	{
	    
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position + new Vector3(0, 0.5f, 0), "hand_lead.png");
		Gizmos.color = Color.green;
		Matrix4x4 mm = new Matrix4x4();
		// lossyScale makes the gizmo follow the marker's world scale. The cube sits 0.5 along
		// local z, so the bar points the way the marker faces.
		mm.SetTRS(transform.position, transform.rotation, transform.lossyScale);
		Gizmos.matrix = mm;
		Gizmos.DrawCube(new Vector3(0, 0.25f, 0.5f), new Vector3(0.2f, 0.2f, 1));
		Gizmos.DrawSphere(new Vector3(0, 0.25f, 0), 0.5f);
	}
}
