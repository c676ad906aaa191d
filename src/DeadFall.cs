using UnityEngine;

public class DeadFall : MonoBehaviour
{
#region field
	public Vector3 Power;
#endregion
	
#region MonoBehaviour	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.U)){
			GetComponent<Rigidbody>().AddForce(Power);
		}
	}
#endregion	
}
