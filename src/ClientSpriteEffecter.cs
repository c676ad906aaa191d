/*
 * Runs one shared list of sprite effects: callers Push effects, each Update ticks every one, and
 * any whose Update returns true gets Finish called and is removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClientSpriteEffecter
{

    List<IcsEffect> m_effect_list = new List<IcsEffect>();
    List<IcsEffect> m_finish_effect_list = new List<IcsEffect>();

    private static ClientSpriteEffecter m_single;

    // single function.
    public static ClientSpriteEffecter GetSingle()
    {
        if (m_single == null)
        {
            m_single = new ClientSpriteEffecter();
        }

        return m_single;
    }

    // push acs
    public void Push(IcsEffect _effect)
    {
        m_effect_list.Add(_effect);
    }

    // 更新
    public void Update(float _dtime)
    {
        // Finished effects are collected first and removed afterwards, since removing inside this
        // index loop would skip the element that follows.
        for (int i = 0; i < m_effect_list.Count; i++)
        {
            if (m_effect_list[i].Update(_dtime))
            {
                m_finish_effect_list.Add(m_effect_list[i]);
            }
        }

        if (m_finish_effect_list.Count > 0)
        {
            for (int i = 0; i < m_finish_effect_list.Count; i++)
            {
                m_finish_effect_list[i].Finish();
                m_effect_list.Remove(m_finish_effect_list[i]);
            }

            m_finish_effect_list.Clear();
        }
    }


    /// <summary>
    /// Drops every effect without calling Finish on any of them.
    /// </summary>
    public void Release()
    {
        m_effect_list.Clear();
        m_finish_effect_list.Clear();
    }


}
