/*
 * Shows a per-unit damage or healing breakdown of the current fight as bars and percentages;
 * ShangHaiB and ZhiliaoB switch between the two. RefreshView hooks the Blocker to CloseB, resets
 * to damage mode and calls RefreshModel. RefreshModel sorts the shared FightState.tongji_list in
 * place, grows a pool of FightTongjiUnit rows to match it and fills each row. The first row is the
 * scene's template unit itself, and further rows are clones of it. Each row's percentage is
 * truncated, so the remainder up to 100 is added to the row with the largest share.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class FightTongjiPage : View
{
    public FightTongjiUnit m_tongji_unit;
    public GameObject m_zhiliao_go;
    public GameObject m_shanghai_go;
    public UISprite m_zhiliao_light;
    public UISprite m_shanghai_light;
    public override bool FullScreen { get { return false; } }
    /// <summary>
    /// True for the damage view, false for healing; it chooses the sort, the value passed to each
    /// row and which tab is highlighted.
    /// </summary>
    bool m_hurt_mode = true;
    List<FightTongjiUnit> m_unit_list = new List<FightTongjiUnit>();

    //伤害统计条目降序排列
    static int _TongJiHurtUnitCompass(FightTongjiInfo _l, FightTongjiInfo _r)
    {
        if (_l.hurt > _r.hurt)
            return -1;

        if (_l.hurt < _r.hurt)
            return 1;

        return string.Compare(_l.name, _r.name);//防止刷新List
    }
    //治疗统计条目降序排列
    static int _TongJiZhiliaoUnitCompass(FightTongjiInfo _l, FightTongjiInfo _r)
    {
        if (_l.zhi_liao > _r.zhi_liao)
            return -1;

        if (_l.zhi_liao < _r.zhi_liao)
            return 1;

        return string.Compare(_l.name, _r.name);//防止刷新List
    }


	void Start () 
    {
	}

    void Update()
    {
        
    }

    void RefreshModel()
    {
        // The selected tab is drawn white with its light sprite on, and the other gray with its
        // light off.
        if (m_hurt_mode)
        {
            m_shanghai_go.transform.SetColor(Color.white, true);
            m_zhiliao_go.transform.SetColor(Color.gray, true);
            m_shanghai_light.enabled = true;
            m_zhiliao_light.enabled = false;
        }
        else
        {
            m_shanghai_go.transform.SetColor(Color.gray, true);
            m_zhiliao_go.transform.SetColor(Color.white, true);
            m_shanghai_light.enabled=false;
            m_zhiliao_light.enabled =true;
        }

        if (Single<FightState>.Instance.tongji_list != null)
        {
            if (m_hurt_mode)
            {
                // Sorting changes the list held by FightState itself, so its new order stays for
                // any other reader until the next sort.
                Single<FightState>.Instance.tongji_list.Sort(_TongJiHurtUnitCompass);
            }
            else
            {
                Single<FightState>.Instance.tongji_list.Sort(_TongJiZhiliaoUnitCompass);
            }

            int total_hurt = 0;
            int total_zhiliao = 0;
            for (int i = 0; i < Single<FightState>.Instance.tongji_list.Count; i++)
            {
                // The pool only grows: index 0 reuses the template unit, and every later index
                // clones it under the same parent and scale.
                if (i >= m_unit_list.Count)
                {
                    if (i == 0)
                    {
                        m_unit_list.Add(m_tongji_unit);
                    }
                    else
                    {
                        GameObject unit_go = GameObject.Instantiate(m_tongji_unit.gameObject) as GameObject;
                        unit_go.transform.parent = m_tongji_unit.transform.parent;
                        unit_go.transform.localScale = m_tongji_unit.transform.localScale;
                        FightTongjiUnit unit = unit_go.GetComponent<FightTongjiUnit>();
                        m_unit_list.Add(unit);
                    }
                }
                
                // Totals cover every entry and become the denominator each row divides by.
                total_hurt += Single<FightState>.Instance.tongji_list[i].hurt;
                total_zhiliao += Single<FightState>.Instance.tongji_list[i].zhi_liao;
            }
            int percent = 0;
            FightTongjiUnit bigest_unit = null;
            int bigest_value = 0;
            for (int i = 0; i < Single<FightState>.Instance.tongji_list.Count; i++)
            {
                FightTongjiInfo info = Single<FightState>.Instance.tongji_list[i];
                // Rows are stacked downwards, 80 units apart, in sorted order.
                m_unit_list[i].gameObject.transform.localPosition = new Vector3(0f, -80 * i, 0f);
                if (m_hurt_mode)
                {
                    int temp_persent = m_unit_list[i].SetInfo(info.name, (int)info.occ, info.hurt, total_hurt, info.head_frame);
                    // The strict comparison keeps the first row holding the largest percent, which
                    // after the descending sort is the top row.
                    if (temp_persent > bigest_value)
                    {
                        bigest_value = temp_persent;
                        bigest_unit = m_unit_list[i];
                    }
                    percent += temp_persent;
                }
                else
                {
                    int temp_persent = m_unit_list[i].SetInfo(info.name, (int)info.occ, info.zhi_liao, total_zhiliao, info.head_frame);

                    if (temp_persent > bigest_value)
                    {
                        bigest_value = temp_persent;
                        bigest_unit = m_unit_list[i];
                    }
                    percent += temp_persent;
                }
                m_unit_list[i].gameObject.SetActive(true);
            }
            // Truncation can leave the sum below 100: three equal shares give 33 each, sum 99, and
            // the missing 1 is added to the largest row's label. If all values are zero, no row
            // exceeds 0, bigest_unit stays null and nothing is adjusted.
            if (percent < 100)
            {
                int v = 100 - percent;
                if(bigest_unit!=null)
                    bigest_unit.AdjustOffsetV(v);

            }
            // Rows pooled beyond the current entry count are hidden rather than destroyed.
            for (int i = Single<FightState>.Instance.tongji_list.Count; i < m_unit_list.Count; i++)
            {
                m_unit_list[i].gameObject.SetActive(false);
            }


        }
    }

    public override void RefreshView()
    {
        // Tapping the blocker behind this non-full-screen page closes it through CloseB.
        Single<UIHandler>.Instance.GetControl("Blocker").GetComponent<Blocker>().SetCallback(CloseB);
        m_hurt_mode = true;
        RefreshModel();
    }
    public void CloseB()
    {
        // Unpauses the engine's input before returning to the previous page.
        God.GetSingle().GetEngine().GetInputDriver().SwitchPause(false);
        Single<UIHandler>.Instance.ShowLastPage();
    }
    public void ShangHaiB()
    {
        // Refreshes only on an actual mode change; pressing the active tab does nothing.
        if (!m_hurt_mode)
        {
            m_hurt_mode = true;
            RefreshModel();
        }
    }
    public void ZhiliaoB()
    {
        if (m_hurt_mode)
        {
            m_hurt_mode = false;
            RefreshModel();
        }
    }
}
