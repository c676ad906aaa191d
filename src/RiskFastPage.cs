/*
 * Plays the reward summary after a quick risk run. SetInfo turns each stage result into an award
 * row, adds a totals row, and adds one extra row when lots or goblin items exist; it then lays the
 * rows out downward and starts the first one. Each frame, LogicUpdate takes the current row
 * through three timed phases (scroll, animation, delay) before moving to the next, and only rows
 * from the fourth onward move Root. A touch after half a second calls Fast, which starts every
 * remaining row at once and ends with one quick scroll. Either path ends by showing the award
 * button, calling Free on the detail page and re-enabling the scroll view. RiskItemNode is a list
 * entry for one story, showing its name, star progress, lock mask and a red dot for unclaimed star
 * awards.
 */
using System.Collections.Generic;
using UnityEngine;

public class RiskFastPage : MonoBehaviour
{
    /// <summary>
    /// Seconds a fresh page ignores touches before a tap may skip, and also the phase length used
    /// until MoveOne sets real timings.
    /// </summary>
    private const float mc_can_skip_time = 0.5f;

    /// <summary>
    /// Once true, Update calls FixBug on every pooled row view each frame; only Fast sets it, and
    /// nothing here clears it.
    /// </summary>
    public bool fix_bug;

    public RiskDetailPage m_risk_detail_page; //详情界面
    private NetworkFrame.RiskMsgStageFast m_fast_data;
    public GameObject UnitPref; //单位预制
    public GameObject m_award_button; //奖励按钮
    public Transform Root; //提结构
    public GameObject m_light_go; //灯光
    public UIAnimController m_light_ani; //灯光动作

    public float m_normal_ani_time; //普通奖励等待时间
    public float m_result_ani_time; //战斗结果奖励等待时间
    public float m_extern_ani_time; //额外奖励等待时间
    public float m_normal_scroll_time; //普通奖励滚动时间
    public float m_result_scroll_time; //战斗结果奖励滚动时间
    public float m_extern_scroll_time; //额外奖励滚动时间
    public float m_normal_delay_time; //普通奖励延迟
    public float m_result_delay_time; //战斗结果延迟
    public float m_extern_delay_time; //额外奖励延迟
    private float m_y_begin; //开始滚动的y轴坐标
    private float m_y_end; //结束滚动的y轴坐标
    public UIScrollView m_scroll_view; //滚动文本
    public UIPanel m_scroll_panel; //滚动根区域
    private List<RiskFastAwardInfo> m_award_unit_list = new List<RiskFastAwardInfo>(); //奖励列表数据
    /// <summary>
    /// Pooled row views that grow but never shrink, so this can hold more entries than
    /// m_award_unit_list; entry i here shows row i there.
    /// </summary>
    private List<RiskFastAwardUnit> m_unit_list = new List<RiskFastAwardUnit>();
    private float m_delay_time = mc_can_skip_time; //延迟时间
    /// <summary>
    /// Phase countdowns use -1 for idle and only run while above zero.
    /// </summary>
    private float m_delay_tick = -1f;
    private float m_scroll_time = mc_can_skip_time; //显示单位滚动时间
    private float m_scroll_tick = -1f;
    private float m_quick_scroll_tick = -1f;
    private float m_ani_time = mc_can_skip_time; //动画时间
    private float m_ani_tick = -1f;
    private int m_current_index = -1; //当前单位下标
    /// <summary>
    /// Rows after the stage rows: 1 for the totals row alone, 2 when an EXTERN row is added, so
    /// data.Count + m_extern_num is the total row count.
    /// </summary>
    private int m_extern_num = 2; //额外单位数量
    /// <summary>
    /// Scales frame time for LogicUpdate; Ready resets it to 1 and nothing here changes it.
    /// </summary>
    private float m_speed = 1f;
    private float m_can_skip_tick = mc_can_skip_time; //可跳过倒计时

    private void Update()
    {
        if (m_can_skip_tick > 0)
        {
            m_can_skip_tick -= Time.deltaTime;
        }

        // Taps before the countdown ends are ignored. Once every row is shown, further taps only
        // set fix_bug, because Fast's loop condition already fails.
        if (GameCore.InputProxy.TouchDown(0) && m_can_skip_tick <= 0)
        {
            Fast();
        }

        LogicUpdate(Time.deltaTime * m_speed);

        if (fix_bug)
        {
            foreach (var one in m_unit_list)
            {
                one.FixBug();
            }
        }
    }

    /**
     * 战斗结束界面开始滚动
     */
    public void Ready()
    {
        m_speed = 1.0f;
        // Dragging stays off while rows play and is re-enabled when the last row finishes or the
        // quick scroll ends.
        m_scroll_view.enabled = false;
        // Fixed panel position and clip offset restore the starting viewport each time the page is
        // readied.
        m_scroll_panel.transform.localPosition = new Vector3(166.51f, 115.0f, 0f);
        m_scroll_panel.clipOffset = new Vector2(0.600f, -124.0f);
        m_delay_tick = -1f;
        m_current_index = 0;
        Root.transform.localPosition = Vector3.zero;
        //等待时间到了再打开
        m_light_go.SetActive(false);
        m_award_button.gameObject.SetActive(false);
        // Hides every pooled row, spare ones included; SetInfo re-shows only the rows it fills.
        for (int i = 0; i < m_unit_list.Count; i++)
        {
            m_unit_list[i].gameObject.SetActive(false);
        }
    }

    /**
     * 快速展示战斗结果
     */
    public void Fast()
    {
        // Each pass increments first, so the row at the entry index is not handed to MoveOne here;
        // each later row gets MoveOne(true). Example: 3 stage rows plus 2 gives a limit of 5; from
        // index 1, rows 2, 3 and 4 are forced and reaching 5 starts the quick scroll.
        while (m_current_index < (m_fast_data.data.Count + m_extern_num))
        {
            m_current_index += 1;
            if (m_current_index >= (m_fast_data.data.Count + m_extern_num))
            {
                // The quick scroll reuses the last m_scroll_time and moves from m_y_begin to
                // m_y_end as the final forced row left them.
                m_quick_scroll_tick = m_scroll_time;
            }
            else
            {
                MoveOne(true);
            }
        }
        fix_bug = true;
    }

    public void SetInfo(NetworkFrame.RiskMsgStageFast _fast)
    {
        // Cancels any quick scroll from a previous run and restarts the skip countdown.
        m_quick_scroll_tick = -1f;
        m_can_skip_tick = mc_can_skip_time;
        m_fast_data = _fast;
        int gb = 0;
        int exp = 0;
        m_award_unit_list.Clear();
        RiskFastAwardInfo extern_info = new RiskFastAwardInfo();
        extern_info.mode = RiskFastAwardUnitMode.EXTERN;
        extern_info.item_list = new List<ItemModel>();
        for (int i = 0; i < _fast.data.Count; i++)
        {
            var one = _fast.data[i];
            RiskFastAwardInfo temp_info = new RiskFastAwardInfo();
            temp_info.index = i;
            temp_info.mode = RiskFastAwardUnitMode.AWARD;
            temp_info.item_list = new List<ItemModel>();
            // Exp and gb become items only when positive, and are summed for the totals row.
            if (one.exp > 0)
            {
                ItemModel temp_item = GameCore.GameInfo.GetItemModeById(UserData.UserInfoMap["exp"], one.exp);
                temp_info.item_list.Add(temp_item);
                exp += one.exp;
            }
            if (one.gb > 0)
            {
                ItemModel temp_item = GameCore.GameInfo.GetItemModeById(UserData.UserInfoMap["gb"], one.gb);
                temp_info.item_list.Add(temp_item);
                gb += one.gb;
            }
            // Item and boss entries pass their first two elements to GetItemModeById and stay on
            // the stage's own row, while lots and goblin, which may be null, collect on the shared
            // extern row.
            for (int j = 0; j < one.item.Count; j++)
            {
                var temp_one = one.item[j];
                ItemModel temp_item = GameCore.GameInfo.GetItemModeById(temp_one[0], temp_one[1]);
                temp_info.item_list.Add(temp_item);
            }
            for (int j = 0; j < one.boss.Count; j++)
            {
                var temp_one = one.boss[j];
                ItemModel temp_item = GameCore.GameInfo.GetItemModeById(temp_one[0], temp_one[1]);
                temp_info.item_list.Add(temp_item);
            }
            if (one.lots != null)
            {
                for (int j = 0; j < one.lots.Count; j++)
                {
                    var temp_one = one.lots[j];
                    ItemModel temp_item = GameCore.GameInfo.GetItemModeById(temp_one[0], temp_one[1]);
                    extern_info.item_list.Add(temp_item);
                }
            }
            if (one.goblin != null)
            {
                for (int j = 0; j < one.goblin.Count; j++)
                {
                    var temp_one = one.goblin[j];
                    ItemModel temp_item = GameCore.GameInfo.GetItemModeById(temp_one[0], temp_one[1]);
                    extern_info.item_list.Add(temp_item);
                }
            }
            m_award_unit_list.Add(temp_info);
        }
        RiskFastAwardInfo total_info = new RiskFastAwardInfo();
        total_info.mode = RiskFastAwardUnitMode.TAIL;
        total_info.total_exp = exp;
        total_info.total_money = gb;
        total_info.LightGo = m_light_go;
        total_info.LightAni = m_light_ani;
        m_award_unit_list.Add(total_info);
        if (extern_info.item_list.Count > 0)
        {
            m_award_unit_list.Add(extern_info);
            m_extern_num = 2;
        }
        else
        {
            m_extern_num = 1;
        }
        for (int i = 0; i < m_award_unit_list.Count; i++)
        {
            // Missing views are cloned from UnitPref, placed under the prefab's parent and given
            // its scale.
            if (i >= m_unit_list.Count)
            {
                GameObject temp_go = (GameObject)GameObject.Instantiate(UnitPref);
                temp_go.transform.parent = UnitPref.transform.parent;
                temp_go.transform.localScale = UnitPref.transform.localScale;
                m_unit_list.Add(temp_go.GetComponent<RiskFastAwardUnit>());
            }
        }

        //布局对应的显示单位
        Vector3 now_pos = Vector3.zero;
        // Rows stack from zero by subtracting each offset: offsets of (0,100) and (0,120) put rows
        // at y 0, -100 and -220.
        for (int i = 0; i < m_award_unit_list.Count; i++)
        {
            m_unit_list[i].SetInfo(m_award_unit_list[i]);
            m_unit_list[i].transform.localPosition = now_pos;
            now_pos -= m_unit_list[i].GetPosOffset();
            m_unit_list[i].gameObject.SetActive(true);
        }
        m_current_index = 0;
        m_y_begin = 0f;
        m_y_end = 0f;
        //仅仅展示第一个
        MoveOne(false);
    }

    /**
     * 当积分界面点击领取时
     */
    public void ClaimB()
    {
        m_risk_detail_page.CloseDetailB();
    }

    /**
     * 滚动下一个单位
     */
    void MoveOne(bool _force)
    {
        // Forcing clears all three phase ticks so LogicUpdate cannot advance the index, then
        // starts the row with Begin(false).
        if (_force)
        {
            m_scroll_tick = -1f;
            m_ani_tick = -1f;
            m_delay_tick = -1f;
            m_unit_list[m_current_index].Begin(false);
            // The first three rows fit without scrolling; from the fourth on, each row adds its
            // scroll offset to m_y_end.
            if (m_current_index >= 3)
            {
                m_y_begin = m_y_end;
                m_y_end += m_unit_list[m_current_index].GetScollPosOffset().y;
            }
        }
        else
        {
            // Picks scroll, delay and animation lengths by row mode: extern, totals, or ordinary
            // stage row.
            if (m_award_unit_list[m_current_index].mode == RiskFastAwardUnitMode.EXTERN)
            {
                m_scroll_time = m_extern_scroll_time;
                m_delay_time = m_extern_delay_time;
                m_ani_time = m_extern_ani_time;
            }
            else if (m_award_unit_list[m_current_index].mode == RiskFastAwardUnitMode.TAIL)
            {
                m_scroll_time = m_result_scroll_time;
                m_delay_time = m_result_delay_time;
                m_ani_time = m_result_ani_time;
            }
            else
            {
                m_scroll_time = m_normal_scroll_time;
                m_delay_time = m_normal_delay_time;
                m_ani_time = m_normal_ani_time;
            }
            if (m_current_index >= 3)
            {
                m_y_begin = m_y_end;
                m_y_end += m_unit_list[m_current_index].GetScollPosOffset().y;
            }
            else
            {
                // For the first three rows Root does not move, so the scroll phase shrinks to a
                // near-instant 0.01 s.
                m_scroll_time = 0.01f;
            }
            m_scroll_tick = m_scroll_time;
        }
    }

    /**
     * perframe逻辑
     */
    private void LogicUpdate(float _dtime)
    {
        // Scroll phase: when it expires, Root snaps to m_y_end, the row starts with Begin(true)
        // and the animation phase begins.
        if (m_scroll_tick > 0)
        {
            m_scroll_tick -= _dtime;
            if (m_scroll_tick <= 0)
            {
                m_scroll_tick = -1f;
                m_ani_tick = m_ani_time;
                m_unit_list[m_current_index].Begin(true);
                Root.transform.localPosition = new Vector3(0, m_y_end, 0);
            }
            else
            {
                // Lerp by elapsed fraction: begin 0, end 150, time 0.4, tick 0.1 gives 1 - 0.25 =
                // 0.75, so y = 112.5.
                Root.transform.localPosition = new Vector3(0, Mathf.Lerp(m_y_begin, m_y_end, 1 - (m_scroll_tick / m_scroll_time)), 0);
            }
        }
        // Quick scroll started by Fast: on expiry it finishes the page exactly as the last row
        // does.
        if (m_quick_scroll_tick > 0)
        {
            m_quick_scroll_tick -= _dtime;
            if (m_quick_scroll_tick <= 0)
            {
                m_quick_scroll_tick = -1f;
                Root.transform.localPosition = new Vector3(0, m_y_end, 0);
                m_award_button.gameObject.SetActive(true);
                m_risk_detail_page.Free();
                m_scroll_view.enabled = true;
            }
            else
            {
                Root.transform.localPosition = new Vector3(0, Mathf.Lerp(m_y_begin, m_y_end, 1 - (m_quick_scroll_tick / m_scroll_time)), 0);
            }
        }
        // Animation phase hands over to the delay phase when it runs out.
        if (m_ani_tick > 0)
        {
            m_ani_tick -= _dtime;
            if (m_ani_tick <= 0)
            {
                m_ani_tick =-1f;
                m_delay_tick = m_delay_time;
            }
        }
        // Delay phase ends by moving to the next row, or finishing once the index reaches the
        // total row count.
        if (m_delay_tick > 0)
        {
            m_delay_tick -= _dtime;
            if (m_delay_tick <= 0)
            {
                m_delay_tick = -1f;
                m_current_index += 1;
                if (m_current_index >= (m_fast_data.data.Count + m_extern_num))
                {
                    m_award_button.gameObject.SetActive(true);
                    m_risk_detail_page.Free();
                    m_scroll_view.enabled = true;
                }
                else
                {
                    MoveOne(false);
                }
            }
        }
    }
}
///
/// 信息节点
/// 

public class RiskInfoNode : MonoBehaviour {
}
///
/// 风险挑战功能按钮列表面板
/// 

public class RiskItemNode : Node
{
    public UILabel name;
    public UILabel starInfo;
    public UISprite light;
    public UISprite bg;
    public UISprite mask;
    private int max;
    /// <summary>
    /// Fetched once from the current page in SetInfo and kept afterwards.
    /// </summary>
    private RiskAwardPage page;
    public GameObject tipNumber;
    JDstory story;
    /// <summary>
    /// -1 until SetStar runs; OnEnable resets it.
    /// </summary>
    int star = -1;

    void OnEnable()
    {
        star = -1;
        starInfo.text = string.Empty;
        tipNumber.SetActive(false);
    }

    public void OnDetail()
    {
        Debug.Log("RiskState.Instance.GetCurStoryIndex()" + Single<RiskState>.Instance.GetCurStoryIndex());
        Debug.Log("RiskState.Instance.GetStoryListNum()" + Single<RiskState>.Instance.GetStoryListNum());
        // Only acts while the current story index is below GetStoryListNum; otherwise a tap does
        // nothing.
        if (Single<RiskState>.Instance.GetCurStoryIndex() <= Single<RiskState>.Instance.GetStoryListNum() - 1)
        {
            // Stories up to the top index open their details if the user level is high enough;
            // later ones show the chapter-lock popup with NodeIndex.
            if (NodeIndex <= Single<RiskState>.Instance.GetTopStoryIndex())
            {
                if (story.ulv > GameCore.GameInfo.UserInfo.Level)
                {
                    Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StoryLevelLimit", story.ulv), -1f);
                    return;
                }
                ((Single<GameCore.UIHandler>.Instance.GetCurrentPageInfo().view) as RiskAwardPage).RefreshUI(story.id);//显示关卡详情信息

            }
            else
            {
                Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("ZhangJieLimit", NodeIndex), -1f);
                return;
            }
        }
    }

    public override void SetInfo(object info)
    {
        // A non-JDstory argument leaves story null, and the next line then throws.
        story = info as JDstory;
        int id = story.id;
        name.text = Localization.Get(4844, story.index) + " " + story.name;
        bg.color = GameCore.Utility.GetUIColor(GameCore.Utility.QualityColor.QC_Blue);
        // The mask covers the entry while its first stage cannot be entered.
        mask.enabled = !isOpen;
        if (page == null)
        {
            page = Single<GameCore.UIHandler>.Instance.GetCurrentPageInfo().view as RiskAwardPage;
        }
        // Highlights the entry whose id matches the story the page is showing.
        light.enabled = (id == page.storyId);
        // SetStar is passed as the callback that fills in stars and the red dot.
        Single<RiskState>.Instance.RefreshStoryInfo(id, SetStar);
    }
    /// <summary>
    /// 检查风险挑战界面红点
    /// </summary>
    /// <returns></returns>
    private bool CheckNotification()
    {
        // True when some award tier's star threshold is reached but its star value is not in the
        // claimed list. With 5 stars, tiers 3/6/9 and claimed [3], the result is false; a null
        // list counts every reached tier as unclaimed.
        if (Single<RiskState>.Instance.StroyInfos.ContainsKey(story.id))
        {
            int star = Single<RiskState>.Instance.StroyInfos[story.id].Star;
            List<int> list = Single<RiskState>.Instance.StroyInfos[story.id].story.award;
            for (int i = 0; i < StaticDatar.GetSingle().m_story_dic[story.id].award.Count; i++)
            {
                story_award award = StaticDatar.GetSingle().m_story_dic[story.id].award[i];
                if (star >= award.star)
                {
                    if (list == null || !list.Contains(award.star))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    void SetStar()
    {
        star = 0;
        if (Single<RiskState>.Instance.StroyInfos.ContainsKey(story.id))
        {
            star = Single<RiskState>.Instance.StroyInfos[story.id].Star;
        }
        // Three stars per stage in the inclusive range: stages [101,105] give 5 × 3 = 15, so the
        // label reads "7/15" with "/15" in yellow.
        max = ((story.stage[1] - story.stage[0]) +1) * 3;
        starInfo.text = star + GameCore.Utility.YellowColor("/" + max);
        tipNumber.SetActive(CheckNotification());
    }

    bool isOpen
    {
        get
        {
            // The story counts as open when its first stage can be entered.
            return Single<RiskState>.Instance.StageCanEnter(story.stage[0]);
        }

    }


}
