using UnityEngine;
using GameCore;

public class DebugerMono : MonoBehaviour
{
	private static DebugerMono m_single = null;
	
	public static DebugerMono GetSingle(){
		if(m_single == null){
			m_single = GameObject.FindObjectOfType<DebugerMono>();
		}
		return m_single;
	}
#region field
	
	public float[] float_args;
	
	public string[] string_args;
	
	public int[] int_args;
#endregion
	
#region MonoBehaviour	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
#endregion
}
