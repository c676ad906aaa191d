/*
 * Shows the DuanWei badge for a score: the sprite is "lv0" plus the DuanWei number, and the first
 * star-count stars are enabled after all stars are cleared.
 */
using UnityEngine;

public class ArenaDuanweiUnit : MonoBehaviour
{
	public UISprite m_flower;
	public UISprite[] m_star_coll;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetScore(int _score)
	{
        for (int i = 0; i < m_star_coll.Length; i++)
        {
            m_star_coll[i].enabled = false;
        }
		JDarenaRank _ji = ArenaState.GetDuanweiByScore(_score);
		m_flower.spriteName = "lv0" + _ji.duanwei;
		for (int i = 0; i < _ji.star; i++)
		{
			m_star_coll[i].enabled = true;
		}
	}
}
