/*
 * Draws four IMGUI buttons that each toggle one assigned scene object on or off.
 */
using UnityEngine;

public class Cha02Test : MonoBehaviour {

	/// <summary>
	/// Each must be assigned in the Inspector, or its button click throws.
	/// </summary>
	public GameObject m_effect;
	public GameObject m_high;
	public GameObject m_other;
	public GameObject m_terrain;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}


	void OnGUI()
	{
		if( GUI.Button( new Rect( 0f, 400f, 100f, 30f ), "Effect" ) )
		{
			// Flips activeSelf, so an object under an inactive parent stays hidden.
			m_effect.SetActive( !m_effect.activeSelf );
		}

		if( GUI.Button( new Rect( 100f, 400f, 100f, 30f ), "High" ) )
		{
			m_high.SetActive( !m_high.activeSelf );
		}

		if( GUI.Button( new Rect( 200f, 400f, 100f, 30f ), "other" ) )
		{
			m_other.SetActive( !m_other.activeSelf );
		}

		if( GUI.Button( new Rect( 300f, 400f, 100f, 30f ), "terrain" ) )
		{
			m_terrain.SetActive( !m_terrain.activeSelf );
		}
	}
}
