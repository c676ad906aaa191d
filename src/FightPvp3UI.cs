/*
 * Lists every fighter of a three-a-side battle as a TeammateUnit. The units are split under a left
 * or right root by GetTeam. SetInfo rebuilds the units from a sprite list. The hp methods look
 * units up by sprite id and ask each match to refresh itself.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class FightPvp3UI : MonoBehaviour
{
    List<ClientSprite> left_sprite_list = new List<ClientSprite>();
    List<ClientSprite> right_sprite_list = new List<ClientSprite>();

	List<TeammateUnit> m_unit_list = new List<TeammateUnit>();		

    public Transform left_root;
    public Transform right_root;

    /// <summary>
    /// Any units from an earlier call are destroyed and forgotten first, so repeated calls do not
    /// stack duplicate rows.
    /// </summary>
    public void SetInfo(List<ClientSprite> _list)
    {
        for(int i = 0; i < m_unit_list.Count; i ++)
        {
            Destroy(m_unit_list[i].gameObject);
        }
        m_unit_list.Clear();

		for(int i = 0; i < _list.Count; i ++)
        {
			TeammateUnit pref = Single<GameCore.UIHandler>.Instance.GetUnitInstance("TeammateUnit").GetComponent<TeammateUnit>();
			pref.SetInfo(_list[i]);

			if(_list[i].GetTeam())
			{
				left_sprite_list.Add(_list[i]);
				pref.transform.parent = left_root;
				pref.transform.localScale = Vector3.one;
				// The x offset comes from the index in the whole list, not within a team. For six
				// sprites, indices 0 to 5 give 0, 68, 136, 0, 68, 136.
				pref.transform.localPosition = new Vector3((i % 3) * 68,0,0);
			}
			else
			{
				right_sprite_list.Add(_list[i]);
				pref.transform.parent = right_root;
				pref.transform.localScale = Vector3.one;
				pref.transform.localPosition = new Vector3((i % 3) * 68,0,0);
			}
			m_unit_list.Add(pref);
        }
    }

    void Update()
    {
    }

    public void UpdateHp(int _id, int _hp_change)
    {
		// Every unit whose sprite id matches is refreshed. RefreshHp takes no arguments, so
		// _hp_change is not passed on.
		for(int i = 0 ; i < m_unit_list.Count; i ++)
		{
			if(m_unit_list[i].GetInfo().GetID() == _id)
			{
				m_unit_list[i].RefreshHp();
			}
		}
    }

	//重置hp(召唤)
	public void ResetHp(int _id, int _hp)
	{
		for(int i = 0 ; i < m_unit_list.Count; i ++)
		{
			if(m_unit_list[i].GetInfo().GetID() == _id)
			{
				m_unit_list[i].RefreshHp();
			}
		}
	}

    /// <summary>
    /// Also routes to RefreshHp, just as UpdateHp and ResetHp do. A new maximum reaches the bar the
    /// same way as a value change.
    /// </summary>
    public void UpdateMaxHp(int _id, int _max)
    {
		for(int i = 0 ; i < m_unit_list.Count; i ++)
		{
			if(m_unit_list[i].GetInfo().GetID() == _id)
			{
				m_unit_list[i].RefreshHp();
			}
		}
    }
}
