using UnityEngine;

public class SaiziLogic : MonoBehaviour
{

	public GameObject Fx;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void PlayFx()
	{
		this.Fx.SetActive(false);
		this.Fx.SetActive(true);
	}
}
