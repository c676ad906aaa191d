/*
 * Editor panels for individual skill-effect kinds, each a subclass of EditSkillEffect driven
 * through Show, RefreshData and Update. Show looks up the effect record by _info.e in StaticDatar,
 * finds named child widgets under m_raw_go, loads the record's values into them and binds
 * callbacks; the callbacks then write each edit back into the record. The ground panel keeps two
 * parallel sets of controls, ground and trap, and after every edit asks GlMgr to redraw an area
 * preview, using slot 0 for ground and slot 1 for trap. The move panel shows or hides its bars by
 * move type. The sound panel copies widget values into its record in RefreshData. Show must run
 * before any callback or Update, because the fields they use are assigned there.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditSkillEffectGround : EditSkillEffect
{
    /// <summary>
    /// Record fetched in Show. Every handler below writes into it, so it is null until Show has
    /// run.
    /// </summary>
    private JDNSkillEffectGround m_data;

    private ToolUiEffectLabel m_effect_fx_label;

    private ToolUiSelecter m_area_selecter;
    /// <summary>
    /// Index into m_area_name_list, mirrored in m_data.area or m_data.trap.area.
    /// </summary>
    private int m_area_index = 0;
    /// <summary>
    /// Filled once in the constructor and shared by both the ground and trap area selectors.
    /// </summary>
    private List<string> m_area_name_list = new List<string>();

    private ToolUiSelecter m_point_selecter;
    private int m_point_index = 0;
    /// <summary>
    /// Shared by both point selectors. The chosen index is stored in area_arg[0] of the ground or
    /// trap record.
    /// </summary>
    private List<string> m_point_name_list = new List<string>();

    private ToolUiBar m_arg2_bar;
    private ToolUiBar m_arg3_bar;

    private ToolUiBar m_x_offset_bar;
    private ToolUiBar m_z_offset_bar;

    



    // trap

    
    private ToolUiEffectLabel m_trap_effect_fx_label;

    private ToolUiSelecter m_trap_area_selecter;
    private int m_trap_area_index = 0;

    private ToolUiSelecter m_trap_point_selecter;
    private int m_trap_point_index = 0;


    private ToolUiBar m_trap_arg2_bar;
    private ToolUiBar m_trap_arg3_bar;

    private ToolUiBar m_trap_x_offset_bar;
    private ToolUiBar m_trap_z_offset_bar;

    /// <summary>
    /// Update compares this toggle with m_data.is_trap every frame to detect when the user switches
    /// the trap on or off. m_trap_root parents all trap controls.
    /// </summary>
    private UIToggle m_trap_check;
    private GameObject m_trap_root;

    public EditSkillEffectGround(GameObject _go)
        : base(_go)
    {
        // The loop counts fix the choices offered: area indices 0 to 3 and point indices 0 to 4.
        // Names come from string keys ending in the index, for example ToolAreaType0 through
        // ToolAreaType3.
        for (int i = 0; i < 4; i++)
        {
            m_area_name_list.Add(StaticDataMgr.GetStr("ToolAreaType" + i));
        }

        for (int i = 0; i < 5; i++)
        {
            m_point_name_list.Add(StaticDataMgr.GetStr("ToolPointType" + i));
        }

    }

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);

        m_data = StaticDatar.G.m_NSkillEffectGround_dic[_info.e];


        m_trap_check = m_raw_go.transform.FindChild("TrapCheck").GetComponent<UIToggle>();
        m_trap_root = m_raw_go.transform.Find("Trap").gameObject;

        // is_trap is an int flag, and only the value 1 counts as on. Setting the toggle to match
        // here means the first Update sees no difference and does nothing.
        m_trap_check.value = m_data.is_trap == 1;
        m_trap_root.SetActive(m_data.is_trap == 1);



        m_effect_fx_label = m_raw_go.transform.FindChild("Ground/Fx").GetComponent<ToolUiEffectLabel>();
        m_effect_fx_label.SetValue(m_data.fx);

        // Registers the handler that opens the FX sub-editor for the ground effect's fx id.
        m_effect_fx_label.SetInfo(FxOpenDel);

        m_trap_effect_fx_label = m_raw_go.transform.FindChild("Trap/Fx").GetComponent<ToolUiEffectLabel>();
        m_trap_effect_fx_label.SetValue(m_data.trap.fx);


        m_trap_effect_fx_label.SetInfo(TrapFxOpenDel);




        m_area_selecter = m_raw_go.transform.Find("Ground/AreaSelecter").GetComponent<ToolUiSelecter>();
        m_area_selecter.Init();
        // Both selectors bind to the same shared selector panel owned by SkillMaker.
        m_area_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
        m_area_index = m_data.area;
        m_area_selecter.SetInfo(m_area_name_list, RefreshArea, false, m_area_index);

        m_trap_area_selecter = m_raw_go.transform.Find("Trap/AreaSelecter").GetComponent<ToolUiSelecter>();
        m_trap_area_selecter.Init();
        m_trap_area_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
        m_trap_area_index = m_data.trap.area;
        m_trap_area_selecter.SetInfo(m_area_name_list, RefreshTrapArea, false, m_trap_area_index);



        m_point_selecter = m_raw_go.transform.Find("Ground/PointSelecter").GetComponent<ToolUiSelecter>();
        m_point_selecter.Init();
        m_point_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
        // Layout of the area data: area_arg[0] holds the point-type index, area_arg[1] and
        // area_arg[2] are the two bar-edited arguments, and origin_offset[0] and [1] are the x and
        // z offsets. Both arrays must therefore have at least 3 and 2 entries.
        m_point_index = m_data.area_arg[0];
        m_point_selecter.SetInfo(m_point_name_list, RefreshPoint, false, m_point_index);


        m_trap_point_selecter = m_raw_go.transform.Find("Trap/PointSelecter").GetComponent<ToolUiSelecter>();
        m_trap_point_selecter.Init();
        m_trap_point_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
        m_trap_point_index = m_data.trap.area_arg[0];
        m_trap_point_selecter.SetInfo(m_point_name_list, RefreshTrapPoint, false, m_trap_point_index);

        m_arg2_bar = m_raw_go.transform.Find("Ground/AreaArg2").GetComponent<ToolUiBar>();
        m_arg3_bar = m_raw_go.transform.Find("Ground/AreaArg3").GetComponent<ToolUiBar>();

        m_x_offset_bar = m_raw_go.transform.Find("Ground/OffsetX").GetComponent<ToolUiBar>();
        m_z_offset_bar = m_raw_go.transform.Find("Ground/OffsetZ").GetComponent<ToolUiBar>();

        m_arg2_bar.BoundDel(arg_1_del);
        m_arg3_bar.BoundDel(arg_2_del);
        m_x_offset_bar.BoundDel(offset_x_del);
        m_z_offset_bar.BoundDel(offset_z_del);

        m_arg2_bar.SetValue(m_data.area_arg[1]);
        m_arg3_bar.SetValue(m_data.area_arg[2]);
        m_x_offset_bar.SetValue(m_data.origin_offset[0]);
        m_z_offset_bar.SetValue(m_data.origin_offset[1]);

        // The last argument picks the preview slot. 0 is the ground area; the trap area always
        // uses 1.
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);



        // trap


        m_trap_arg2_bar = m_raw_go.transform.Find("Trap/AreaArg2").GetComponent<ToolUiBar>();
        m_trap_arg3_bar = m_raw_go.transform.Find("Trap/AreaArg3").GetComponent<ToolUiBar>();

        m_trap_x_offset_bar = m_raw_go.transform.Find("Trap/OffsetX").GetComponent<ToolUiBar>();
        m_trap_z_offset_bar = m_raw_go.transform.Find("Trap/OffsetZ").GetComponent<ToolUiBar>();

        m_trap_arg2_bar.BoundDel(trap_arg_1_del);
        m_trap_arg3_bar.BoundDel(trap_arg_2_del);
        m_trap_x_offset_bar.BoundDel(trap_offset_x_del);
        m_trap_z_offset_bar.BoundDel(trap_offset_z_del);

        m_trap_arg2_bar.SetValue(m_data.trap.area_arg[1]);
        m_trap_arg3_bar.SetValue(m_data.trap.area_arg[2]);
        m_trap_x_offset_bar.SetValue(m_data.trap.origin_offset[0]);
        m_trap_z_offset_bar.SetValue(m_data.trap.origin_offset[1]);


        // The trap preview is drawn only when the trap is enabled. Otherwise slot 1 is closed, so
        // a trap preview from a previously shown effect does not stay visible.
        if (m_data.is_trap == 1)
        {
            GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
        }
        else
        {
            GlMgr.GetSingle().CloseBase(1);
        }



    }

    
    /// <summary>
    /// Each selector callback stores one field, then redraws the whole preview from the current
    /// area, args and offset together, so the preview always reflects every field.
    /// </summary>
    void RefreshArea(int _index)
    {
        m_data.area = _index;
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);

    }

    void RefreshTrapArea(int _index)
    {
        m_data.trap.area = _index;
        GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
    }


    void RefreshPoint(int _index)
    {
        m_data.area_arg[0] = _index;
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);
    }

    void RefreshTrapPoint(int _index)
    {
        m_data.trap.area_arg[0] = _index;
        GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
    }

    /// <summary>
    /// Bar values arrive as floats and are truncated toward zero by the int cast, so 2.7 becomes 2
    /// and -1.5 becomes -1.
    /// </summary>
    void arg_1_del(float _x)
    {
        m_data.area_arg[1] = (int)_x;
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);
    }
    void arg_2_del(float _x)
    {
        m_data.area_arg[2] = (int)_x;
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);
    }
    void offset_x_del(float _x)
    {
        m_data.origin_offset[0] = (int)_x;
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);
    }

    void offset_z_del(float _z)
    {
        m_data.origin_offset[1] = (int)_z;
        GlMgr.GetSingle().RefreshAreaShow(m_data.area, m_data.area_arg, m_data.origin_offset, 0);
    }



    /// <summary>
    /// Trap counterparts of the handlers above. They write into m_data.trap and redraw preview slot
    /// 1.
    /// </summary>
    void trap_arg_1_del(float _x)
    {
        m_data.trap.area_arg[1] = (int)_x;
        GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
    }
    void trap_arg_2_del(float _x)
    {
        m_data.trap.area_arg[2] = (int)_x;
        GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
    }
    void trap_offset_x_del(float _x)
    {
        m_data.trap.origin_offset[0] = (int)_x;
        GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
    }

    void trap_offset_z_del(float _z)
    {
        m_data.trap.origin_offset[1] = (int)_z;
        GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
    }

    public override void RefreshData()
    {
    }
    /// <summary>
    /// Polls the toggle instead of subscribing to it. It acts only while the toggle and is_trap
    /// disagree, and then brings them back into agreement, so each user switch is handled once. The
    /// null check skips frames before Show has found the toggle.
    /// </summary>
    public override void Update()
    {
        if (m_trap_check != null && m_trap_check.value != (m_data.is_trap == 1))
        {
            if (m_trap_check.value == false)
            {
                // Turning the trap off hides its controls and closes preview slot 1. m_data.trap
                // keeps its values, so switching back on redraws the same trap area.
                m_data.is_trap = 0;
                m_trap_root.SetActive(false);
                GlMgr.GetSingle().CloseBase(1);
            }
            else
            {
                m_data.is_trap = 1;
                m_trap_root.SetActive(true);

                GlMgr.GetSingle().RefreshAreaShow(m_data.trap.area, m_data.trap.area_arg, m_data.trap.origin_offset, 1);
            }

        }
    }

    /// <summary>
    /// Builds a new SkillEffectInfo carrying only the fx id and hands it to the sub-effect editor
    /// as an FX entry.
    /// </summary>
    void FxOpenDel()
    {
        SkillEffectInfo _info = new SkillEffectInfo();
        _info.e = m_data.fx;

        SkillMaker.GetSingle().GetSeMaker().ShowSub(_info, NSkillEffectType.FX);
    }

    void TrapFxOpenDel()
    {
        SkillEffectInfo _info = new SkillEffectInfo();
        _info.e = m_data.trap.fx;

        SkillMaker.GetSingle().GetSeMaker().ShowSub(_info, NSkillEffectType.FX);
    }
}
public class EditSkillEffectMove : EditSkillEffect
{
    /// <summary>
    /// Move record fetched in Show. The bar and selector handlers write straight into it.
    /// </summary>
    private JDNSkillEffectMove m_move_data;

    private ToolUiSelecter m_type_selecter;
    private ToolUiSelecter m_pos_selecter;


    private ToolUiBar m_speed_bar;
    private ToolUiBar m_lenght_bar;
    private ToolUiBar m_time_bar;

    private int m_type_index = 0;
    /// <summary>
    /// Index into m_apear_name_list, mirrored in m_move_data.apper_pos.
    /// </summary>
    private int m_aper_index = 0;
    private List<string> m_type_name_list = new List<string>();
    private List<string> m_apear_name_list = new List<string>();



    public EditSkillEffectMove(GameObject _go)
        : base(_go)
    {
        // Six move-type names and two appearance names. The selectors index into these lists.
        for (int i = 0; i < 6; i++)
        {
            m_type_name_list.Add(StaticDataMgr.GetStr("ToolMoveType" + i));
        }

        for (int i = 0; i < 2; i++)
        {
            m_apear_name_list.Add(StaticDataMgr.GetStr("ToolMoveApearType" + i));
        }

    }

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);
        m_move_data = StaticDatar.G.m_NSkillEffectMove_dic[_info.e];

        m_speed_bar = m_raw_go.transform.Find("Speed").GetComponent<ToolUiBar>();
        m_speed_bar.BoundDel(speed_del);
        m_speed_bar.SetValue(m_move_data.speed);

        m_lenght_bar = m_raw_go.transform.Find("Lenght").GetComponent<ToolUiBar>();
        m_lenght_bar.BoundDel(lenght_del);
        m_lenght_bar.SetValue(m_move_data.length);

        m_time_bar = m_raw_go.transform.Find("Time").GetComponent<ToolUiBar>();
        m_time_bar.BoundDel(time_del);
        m_time_bar.SetValue(m_move_data.time);


        m_type_selecter = m_raw_go.transform.Find("Selecter").GetComponent<ToolUiSelecter>();
        m_type_selecter.Init();
        m_type_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
        m_type_index = m_move_data.move_type;
        m_type_selecter.SetInfo(m_type_name_list, RefreshType, true, m_type_index);


        m_pos_selecter = m_raw_go.transform.Find("ApearSelecter").GetComponent<ToolUiSelecter>();
        m_pos_selecter.Init();
        m_pos_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
        m_aper_index = m_move_data.apper_pos;
        m_pos_selecter.SetInfo(m_apear_name_list, RefreshApearType, true, m_aper_index);


        // Applies widget visibility for the loaded move type. It must come after every bar and
        // m_pos_selecter are assigned, because it touches all of them.
        RefreshType();
    }





    /// <summary>
    /// Selector callback. It stores the type in the record and in m_type_index, pushes the index
    /// back to the selector's display, then reapplies visibility through the parameterless
    /// overload.
    /// </summary>
    void RefreshType(int _index)
    {
        m_move_data.move_type = _index;
        m_type_index = _index;
        m_type_selecter.SetIndex(m_type_index);
        RefreshType();
    }

    /// <summary>
    /// Only records the choice and updates the selector. Visibility does not depend on the
    /// appearance type.
    /// </summary>
    void RefreshApearType(int _index)
    {
        m_move_data.apper_pos = _index;
        m_aper_index = _index;
        m_pos_selecter.SetIndex(m_aper_index);
    }


    /// <summary>
    /// Truncates like the ground bars. Speed, length and time are all stored as whole numbers here.
    /// </summary>
    void speed_del(float _x)
    {
        m_move_data.speed = (int)_x;
    }
    void lenght_del(float _x)
    {
        m_move_data.length = (int)_x;
    }
    void time_del(float _x)
    {
        m_move_data.time = (int)_x;
    }




    /// <summary>
    /// Shows only the widgets the chosen move type uses. For example, FLASH_TARGET shows time and
    /// the appearance selector but hides speed and length, while MOVE_POINT shows speed and length.
    /// A value matching no case leaves the widgets as they were.
    /// </summary>
    void RefreshType()
    {
        switch ((SkillEffectMoveType)m_type_index)
        {
            case SkillEffectMoveType.MOVE_POINT:
                {
                    m_speed_bar.gameObject.SetActive(true);
                    m_lenght_bar.gameObject.SetActive(true);
                    m_time_bar.gameObject.SetActive(false);
                    m_pos_selecter.gameObject.SetActive(false);
                }

                break;
            case SkillEffectMoveType.CLOSE_TARGET:
                {
                    m_speed_bar.gameObject.SetActive(true);
                    m_lenght_bar.gameObject.SetActive(false);
                    m_time_bar.gameObject.SetActive(false);
                    m_pos_selecter.gameObject.SetActive(false);
                }

                break;
            case SkillEffectMoveType.FLASH_POINT:
                {
                    m_speed_bar.gameObject.SetActive(false);
                    m_lenght_bar.gameObject.SetActive(true);
                    m_time_bar.gameObject.SetActive(true);
                    m_pos_selecter.gameObject.SetActive(false);
                }

                break;
            case SkillEffectMoveType.FLASH_TARGET:
                {
                    m_speed_bar.gameObject.SetActive(false);
                    m_lenght_bar.gameObject.SetActive(false);
                    m_time_bar.gameObject.SetActive(true);
                    m_pos_selecter.gameObject.SetActive(true);
                }
                break;
            case SkillEffectMoveType.CALL_TARGET:
                {
                    m_speed_bar.gameObject.SetActive(true);
                    m_lenght_bar.gameObject.SetActive(false);
                    m_time_bar.gameObject.SetActive(false);
                    m_pos_selecter.gameObject.SetActive(false);
                }
                break;
        }


    }

    public override void Update()
    {

    }

    public override void RefreshData()
    {
    }
}
/// <summary>
/// Panel for effects with no extra fields. It only runs the shared Show.
/// </summary>
public class EditSkillEffectNormal : EditSkillEffect
{

    public EditSkillEffectNormal(GameObject _go)
        : base(_go)
    {
    }

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);
    }


    public override void RefreshData()
    {
    }

    public override void Update()
    {

    }

}
/// <summary>
/// Like the Normal panel, it only runs the shared Show.
/// </summary>
public class EditSkillEffectOther : EditSkillEffect
{
    public EditSkillEffectOther(GameObject _go)
        : base(_go)
    {
    }

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);
    }


    void RefreshType()
    {
    }


    public override void RefreshData()
    {
    }

    public override void Update()
    {

    }
}

/// <summary>
/// Like the Normal panel, it only runs the shared Show.
/// </summary>
public class EditSkillEffectSaiya : EditSkillEffect
{
    public EditSkillEffectSaiya(GameObject _go)
        : base(_go)
    {
    }

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);
    }


    void RefreshType()
    {
    }


    public override void RefreshData()
    {
    }

    public override void Update()
    {

    }
}

public class EditSkillEffectSound : EditSkillEffect
{
    ToolUiSelecter m_se_selecter;
    ToolUiBar m_time_bar;
    ToolUiBar m_speed_bar;
    ToolUiBar m_delay_bar;

    UIToggle m_loop_tog;

    int m_se_index;
    /// <summary>
    /// Sound record fetched in Show. RefreshData overwrites its mode, speed, time and delay from
    /// the widgets.
    /// </summary>
    JDNSkillEffectSe m_se_data;

    public EditSkillEffectSound(GameObject _go)
        : base(_go)
    {
    }

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);
        m_se_data = StaticDatar.G.m_NSkillEffectSe_dic[_info.e];



        // Widgets are looked up and bound only on the first Show. Later calls reuse them and just
        // reload values from the new record. The selector is whichever ToolUiSelecter
        // GetComponentInChildren finds first.
        if (m_se_selecter == null)
        {
            m_se_selecter = m_raw_go.GetComponentInChildren<ToolUiSelecter>();
            m_se_selecter.Init();
            m_se_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);

            m_speed_bar = (m_raw_go.transform.Find("Speed")).GetComponent<ToolUiBar>();
            m_time_bar = (m_raw_go.transform.Find("Time")).GetComponent<ToolUiBar>();
            m_delay_bar = (m_raw_go.transform.Find("Delay")).GetComponent<ToolUiBar>();

            m_loop_tog = (m_raw_go.transform.Find("Loop")).GetComponent<UIToggle>();

        }


        // IndexOf returns -1 when the record's file name is not in SkillMaker's sound list.
        // RefreshSe then returns early and leaves file_name unchanged.
        m_se_index = SkillMaker.GetSingle().GetSeList().IndexOf(m_se_data.file_name);
        m_se_selecter.SetInfo(SkillMaker.GetSingle().GetSeList(), RefreshSe, false, m_se_index);

        // Widgets are loaded from the record before RefreshSe runs. RefreshSe calls RefreshData,
        // which copies widget values back into the record, so loading them afterwards would
        // overwrite the record with the previous effect's widget values.
        m_loop_tog.value = m_se_data.mode == 1;

        m_speed_bar.SetValue(m_se_data.speed);
        m_time_bar.SetValue(m_se_data.time);
        m_delay_bar.SetValue(m_se_data.delay);

        RefreshSe(m_se_index);

    }



    /// <summary>
    /// Selector callback, also called from Show. For a valid index it stores that list entry as the
    /// file name, shows it on the selector label, and resyncs the other fields from the widgets.
    /// </summary>
    void RefreshSe(int _index)
    {
        m_se_index = _index;
        if (m_se_index == -1) return;

        m_se_data.file_name = SkillMaker.GetSingle().GetSeList()[m_se_index];
        m_se_selecter.m_label.text = m_se_data.file_name;
        RefreshData();
    }



    /// <summary>
    /// Copies every widget into m_se_data. The loop toggle maps to mode 1 or 0, speed is kept as
    /// the bar's raw value, and time and delay are truncated to int, so a delay of 0.9 is stored as
    /// 0.
    /// </summary>
    public override void RefreshData()
    {
        if (m_loop_tog.value == true)
        {
            m_se_data.mode = 1;
        }
        else
        {
            m_se_data.mode = 0;
        }
        m_se_data.speed = m_speed_bar.GetValue();
        m_se_data.time = (int)m_time_bar.GetValue();
        m_se_data.delay = (int)m_delay_bar.GetValue();

    }

    public override void Update()
    {

    }

}
public class EditSkillEffectSpe : EditSkillEffect
{
    public EditSkillEffectSpe(GameObject _go)
        : base(_go)
    {
    }

    ToolUiEffectLabel m_buffer_data_fx1_label;

    JDNSkillEffectSpe m_spe_data;
    /// <summary>
    /// Buffer record that m_spe_data.buffer.b_type points to. It is null when that key has no
    /// entry.
    /// </summary>
    JDNBuffer m_buffer_data;

    public override void Show(SkillEffectInfo _info)
    {
        base.Show(_info);

        m_spe_data = StaticDatar.G.m_NSkillEffectSpe_dic[_info.e];


        m_buffer_data_fx1_label = m_raw_go.transform.FindChild("Fx1").GetComponent<ToolUiEffectLabel>();

        // An unknown b_type gives no buffer. The fx label is then hidden and left without a
        // callback.
        if (StaticDatar.GetSingle().m_NBuffer_dic.ContainsKey(m_spe_data.buffer.b_type))
        {
            m_buffer_data = StaticDatar.GetSingle().m_NBuffer_dic[m_spe_data.buffer.b_type];
        }
        else
        {
            m_buffer_data = null;
        }
        m_buffer_data_fx1_label.gameObject.SetActive(m_buffer_data != null);

        

       

        // The fx value and the open handler are set only when a buffer was found.
        if (m_buffer_data != null)
        {
            m_buffer_data_fx1_label.SetValue(m_buffer_data.fx);
            m_buffer_data_fx1_label.SetInfo(Fx1OpenDel);
        }


    }


    void RefreshType()
    {
    }


    public override void RefreshData()
    {

    }

    public override void Update()
    {

    }

    /// <summary>
    /// The null check means a click after a Show that found no buffer opens nothing. When a buffer
    /// exists, its fx id opens in the FX sub-editor, just as the ground panel does.
    /// </summary>
    void Fx1OpenDel()
    {
        if (m_buffer_data != null)
        {
            SkillEffectInfo _info = new SkillEffectInfo();
            _info.e = m_buffer_data.fx;

            SkillMaker.GetSingle().GetSeMaker().ShowSub(_info, NSkillEffectType.FX);
        }
    }

}
