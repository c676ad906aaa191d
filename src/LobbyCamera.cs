/*
 * Lobby camera singleton that glides to a target using iTween.
 */
using UnityEngine;

public class LobbyCamera : MonoBehaviour {
	static LobbyCamera m_single = null;
	public static LobbyCamera GetSingle()
	{
		if(m_single == null)
			m_single = GameObject.FindObjectOfType(typeof(LobbyCamera)) as LobbyCamera;

		return m_single;
	}
	
	GameObject m_target;
	public Vector3 offset;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
		
	/// <summary>
	/// Tweens to the target's position plus offset and turns to the fixed rotation (25, 70, 0),
	/// both over one second.
	/// </summary>
	public void Follow(GameObject _target)
	{
		
		m_target = _target;
		iTween.MoveTo(gameObject, m_target.transform.position + offset, 1f);
		iTween.RotateTo(gameObject, new Vector3(25,70,0), 1f);
	}
}
