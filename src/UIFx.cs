/*
 * Plays a frame-by-frame NGUI sprite animation by swapping in sprite names made of head_name plus
 * an index that runs from m_begin_index to m_end_index. Play starts it only when the quality
 * setting is HIGH, optionally after a delay that Update counts down. Update then moves one frame
 * per m_speed * speed seconds and wraps at the end. When not looping, it hides the sprite at a
 * wrap once the computed life has run out.
 */
using UnityEngine;

public class UIFx : MonoBehaviour
{
	public bool play_on_awake = false;
	public float speed = 1.0f;
	private float m_speed = 1.0f;
	private UISprite m_spirie;
	private bool m_active = true;
	private int m_current_index;
	public string head_name = string.Empty;
	private float m_time;
	public int m_begin_index;
	public int m_end_index;
	private bool m_stop;
	private string m_atlas_name;
	private Vector2 m_pos;
	private float m_life = 1.0f;
	private float m_delay_time = -1;
	public bool m_loop = false;
	private int m_count;
	private Vector3 m_local_scale;

	void Awake ()
	{
		m_local_scale = gameObject.transform.localScale;
		m_spirie = gameObject.GetComponent<UISprite>();
		m_life = m_speed * (m_end_index - m_begin_index);
		if (play_on_awake && GameCore.Config.Quality == GameCore.QUALITY.HIGH) {
			Play();
		}
		else
		{
			switch_active(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_delay_time > 0)
		{
			m_delay_time -= Time.deltaTime;
			if (m_delay_time <= 0)
			{
				m_delay_time = -1;
				real_play();
			}
		}

		if (m_active && !m_stop)
		{
			m_time += Time.deltaTime;
			m_life -= Time.deltaTime;
			// Speed multiplies frame duration: with speed 2, each frame is held for two seconds.
			if (m_time >= m_speed * speed)
			{
				m_time = 0.0f;
				m_current_index ++;
				if (m_current_index > m_end_index)
				{
					m_current_index = m_begin_index;
					if (!m_loop)
					{
						if (m_life < 0)
						{
							switch_active(false);
						}
					}
				}
				check();
			}
		}
	}

    public void Play(int _count = 1,float _delay = -1)
    {
        if (GameCore.Config.Quality != GameCore.QUALITY.HIGH)
            return;
		m_count = _count;
		m_delay_time = _delay;
		if (m_delay_time <= 0)
		{
			real_play();
		}
	}

	private void real_play()
	{
		m_stop = false;

		// Life is frame count times frame time times plays; for example, indices 0 to 10 at speed
		// 1 with count 2 give 20 seconds.
		m_life = m_speed * speed * (m_end_index - m_begin_index) * m_count;
		m_current_index = m_begin_index;
		m_time = 0.0f;
		switch_active(true);
	}

	private void check()
	{
		m_spirie.spriteName = head_name + m_current_index;
		m_spirie.MakePixelPerfect();
		// Restores the scale captured in Awake after MakePixelPerfect.
		gameObject.transform.localScale = m_local_scale;
	}

	public void switch_active(bool _active)
	{
		m_active = _active;
		m_spirie.enabled = _active;
	}

	public void switch_active()
	{
		switch_active(!m_active);
	}

	public void set_loop(bool _loop)
	{
		m_loop = _loop;
	}

	public float get_life()
	{
		return m_life;
	}

	public void set_stop(bool _stop)
	{
		m_stop = _stop;
	}
}
