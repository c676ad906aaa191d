/*
 * Shows a UI arrow at the screen position of one world point, rotated to face a second point. It
 * hides the arrow 0.5 seconds after the latest ShowArrow call, and each call restarts that
 * countdown.
 */
using UnityEngine;

public class GuideArrow : MonoBehaviour
{
	const float mc_show_time = 0.5f;
	
	public UISprite m_sprite;
	
	float m_screen_offset;
	
	float m_show_tick = -1;
	
	void Start() 
	{
		m_screen_offset = 1.0f/UIdef.GetAdjustOffset();
	}
	void Update() 
	{
		if (m_show_tick > 0)
		{
			m_show_tick -= Time.deltaTime;
			if (m_show_tick <= 0)
			{
				m_show_tick = -1;	
				m_sprite.enabled = false;
			}
		}
	}
	
	public void ShowArrow(Vector3 _pos, Vector3 _tpos)
	{
		Vector3 point = MainCamera.GetSingle().mCamera.WorldToScreenPoint(_pos);
		// A negative z means the point is behind the camera, so its x and y are mirrored.
		if (point.z < 0)
		{
			point.x = -point.x;
			point.y = -point.y;
		}
		point *= m_screen_offset;
		point.z = 0;
		
		Vector3 point2 = MainCamera.GetSingle().mCamera.WorldToScreenPoint(_tpos);
		if (point2.z < 0)
		{
			point2.x = -point2.x;
			point2.y = -point2.y;
		}
		point2 *= m_screen_offset;
		point2.z = 0;
		
		Vector3 forw = point2 - point;
		forw.Normalize();
		// LookRotation aims the z axis along forw, and the fixed Euler turn is applied on top of
		// that to orient the sprite in the UI plane.
		Quaternion qt = Quaternion.LookRotation(forw) * Quaternion.Euler(0, 90, 90);
		
		
		m_sprite.transform.localRotation = qt;
		m_sprite.transform.localPosition = point;
		m_show_tick = mc_show_time;
		m_sprite.enabled = true;		
	}
}
