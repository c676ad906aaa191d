/*
 * Shows a blinking arrow at the screen edge, pointing toward a tracked ClientSprite that is off
 * screen in the bound sprite's area. Update needs both SetInfo and BoundSelf to have run. It hides
 * the arrow and clears the target once the target's HP reaches 0, and Release clears the target
 * before handing the object back to ResMgr.
 */
using UnityEngine;

public class LeidaArrow : MonoBehaviour
{
	enum State
	{
		SHOW,
		HIDE
	}

	public UISprite m_sprite;
	ClientSprite m_cs;
	ClientSprite m_self;
	float m_size = 20;
	float m_screen_offset;
	State m_state;
	float m_ani_tick = -1;
	float mc_ani_time = 0.3f;

	// Use this for initialization
	void Start()
	{
		m_screen_offset = 1.0f / UIdef.GetAdjustOffset();
	}

	public void SetInfo(ClientSprite _cs)
	{
		m_cs = _cs;
	}

	public void BoundSelf(ClientSprite _self)
	{
		m_self = _self;
	}

	public ClientSprite GetCs()
	{
		return m_cs;
	}

	// Update is called once per frame
	void Update()
	{
		if (m_cs != null)
		{
			if (m_cs.GetCore().GetHp() <= 0)
			{
				gameObject.SetActive(false);
				m_cs = null;
				return;
			}

			bool _is_show = false;
			Vector3 _pos = MainCamera.GetSingle().mCamera.WorldToScreenPoint(m_cs.GetPos());   
            
            // A point behind the camera projects mirrored, so x and y are flipped to keep the
            // arrow on the correct side.
            if (_pos.z < 0)
            {
                _pos.x = -_pos.x;
                _pos.y = -_pos.y;
            }
			float _x_offset = 0;
			float _y_offset = 0;
            
			if (m_cs.GetCore().GetAreaId() == m_self.GetCore().GetAreaId())
			{
				// Each off-screen axis is clamped to the edge and later pushed m_size (20) back
				// inside; an x below 20 already counts as off the left edge.
				if (_pos.x < m_size)
				{
					_pos.x = 0;
					_x_offset = m_size;
					_is_show = true;
				}
				if (_pos.x > Screen.width)
				{
					_pos.x = Screen.width;
					_x_offset = -m_size;
					_is_show = true;
				}
				if (_pos.y < 0)
				{
					_pos.y = 0;
					_y_offset = m_size;
					_is_show = true;
				}
				if (_pos.y > Screen.height)
				{
					_pos.y = Screen.height;
					_y_offset = -m_size;
					_is_show = true;
				}
			}

			if (_is_show)
			{
				_pos *= m_screen_offset;
				_pos.x += _x_offset;
				_pos.y += _y_offset;
				_pos.z = 0;

				// The direction from the scaled screen center sets the rotation, so the arrow
				// points from the middle toward the target.
				Vector3 _v = _pos - new Vector3(Screen.width * 0.5f * m_screen_offset, Screen.height * 0.5f * m_screen_offset, 0);
				_v.Normalize();
				Quaternion _quaternion = Quaternion.LookRotation(_v) * Quaternion.Euler(0f, 90f, 90f);
                m_sprite.transform.localRotation = _quaternion;
				transform.localPosition = _pos;

				// m_ani_tick starts at -1, so the first visible frame toggles at once from SHOW to
				// HIDE; after that the sprite flips every 0.3 seconds.
				m_ani_tick -= Time.deltaTime;
				if (m_ani_tick <= 0)
				{
					m_ani_tick = mc_ani_time;
					switch (m_state)
					{
						case State.SHOW:
							m_state = State.HIDE;
							m_sprite.enabled = false;
							break;
						case State.HIDE:
							m_state = State.SHOW;
							m_sprite.enabled = true;
							break;
					}
				}
			}
			else
			{
				m_sprite.enabled = false;
			}
		}
	}

	public void Release()
	{
		m_cs = null;
		ResMgr.GetSingle().ReleaseUnit(gameObject);
	}
}
