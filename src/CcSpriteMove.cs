/*
 * Moves m_sprite in a straight line from m_bpos to m_epos over m_time seconds. The move starts as
 * soon as BeginAction runs and plays m_move_ani if the sprite has an Animation. An m_time of zero
 * or less leaves the sprite at m_bpos.
 */
using UnityEngine;

public class CcSpriteMove : CcUnit {
	public GameObject m_sprite;
	public Vector3 m_bpos;
	public Vector3 m_epos;
	public float m_time;
	public string m_move_ani = "Run";
	private float m_tick = -1;

	void Start () {
	
	}
	
	void Update () {
		if(m_tick > 0){
			m_tick -= Time.deltaTime;
			if(m_tick <= 0){
				m_tick = -1;
				m_sprite.transform.position = m_epos;
			} else {
				m_sprite.transform.position = Vector3.Lerp(m_bpos, m_epos, 1 - m_tick / m_time);
			}
		}
	}

	public override void BeginAction ()
	{
		base.BeginAction();
		
		m_tick = m_time;
        m_sprite.transform.position = m_bpos;
        Animation anim = m_sprite.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Play(m_move_ani);
        }
	}
}
