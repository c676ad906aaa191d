/*
 * Tool scene for previewing hero and monster models. Awake loads static data. Start builds the
 * name and equipment tables, then creates on-screen selectors whose callbacks rebuild the preview.
 * Choosing a model loads either a hero, dressed from the equipment selectors, or a monster;
 * changing equipment or effect level rebuilds the hero. Each refresh replaces only m_current_go,
 * so clones made with Space stay in the scene, and O plays the win animation on the current model.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Model工具
/// </summary>
public class ModelMaker : MonoBehaviour
{
    private DataMaker m_data_maker;

    private ToolUiSelecter m_occ_selecter_new;

    public ToolUiSelecterPanel m_selecter_panel;

    public GameObject UIselectPref;
    public Transform main_ui_root;
    public Transform equip_root;

    /// <summary>
    /// 效果选择
    /// </summary>
    private ToolUiSelecter m_effect_sel;


    /// <summary>
    /// 翅膀
    /// </summary>
    public WingInfo curWing;


    /// <summary>
    /// 当前模型类型
    /// </summary>
    private ModelType m_current_model_type = ModelType.HERO;

    /// <summary>
    /// These values match the model data's mtype, which RefreshModelIndex casts directly: 1 is a
    /// hero, 2 a monster.
    /// </summary>
    private enum ModelType
    {
        HERO = 1,
        MONSTER = 2,
    }

    /// <summary>
    /// 名字列表
    /// </summary>
    private List<string> m_name_list = new List<string>();

    /// <summary>
    /// 选择器列表
    /// </summary>
    private List<ToolUiSelecter> m_equip_sel_list = new List<ToolUiSelecter>();

    /// <summary>
    /// 装备ID列表
    /// </summary>
    private List<List<List<int>>> m_equip_list = new List<List<List<int>>>();

    /// <summary>
    /// 装备名称列表
    /// </summary>
    private List<List<List<string>>> m_equip_name_list = new List<List<List<string>>>();

    /// <summary>
    /// Starting index for each of the seven equipment selectors; all are zero.
    /// </summary>
    private List<int> m_equip_index_list = new List<int>();

    /// <summary>
    /// Equipment ids for the hero being shown, one per equipment selector that has items, rebuilt by
    /// RefreshEquipIndex.
    /// </summary>
    private List<int> m_current_equip_list = new List<int>();

    /// <summary>
    /// 当前职业索引
    /// </summary>
    private int m_model_index;

    private JDmodel m_current_data;

    /// <summary>
    /// 当前角色实体
    /// </summary>
    private GameObject m_current_go;

    /// <summary>
    /// 当前特效
    /// </summary>
    private int m_current_effect_index;
    private List<string> m_effect_name_list = new List<string>();
    /// <summary>
    /// Level value passed to the avatar builder; RefreshEffectIndex maps the effect choice to it.
    /// </summary>
    private int m_current_jx = 0;

    public string DebugCmd;

    void Awake()
    {
        // Static data is loaded here because Start reads the model and equipment lists from
        // StaticDatar, and Awake runs before Start.
        Single<FightState>.Instance.EditModel = true;
        m_data_maker = new DataMaker();
        m_data_maker.TryRefresh();
        StaticDatar.GetSingle().Init(null);
    }

    // Use this for initialization
    void Start()
    {
        m_effect_name_list.Add("初始效果");
        m_effect_name_list.Add("迷你华丽");
        m_effect_name_list.Add("小华丽");
        m_effect_name_list.Add("很华丽");
        m_effect_name_list.Add("爆炸华丽");

        foreach (var l in StaticDatar.GetSingle().m_model_list)
        {
            m_name_list.Add(l.name);
        }


        // Six outer rows, one for each weaponL from 1 to 6.
        for (int i = 1; i <= 6; ++i)
        {
            m_equip_name_list.Add(new List<List<string>>());
            m_equip_list.Add(new List<List<int>>());
        }

        // Each row gets seven inner lists, one for each armorL from 0 to 6, and each slot gets one
        // zero starting index.
        for (int i = 0; i <= 6; ++i)
        {
            for (int j = 1; j <= 6; ++j)
            {
                m_equip_name_list[j - 1].Add(new List<string>());
                m_equip_list[j - 1].Add(new List<int>());
            }
            m_equip_index_list.Add(0);
        }

        foreach (var l in StaticDatar.G.m_equipList_list)
        {
            // Entries with armorL above 6 or weaponL 0 are skipped. An item with weaponL 2 and
            // armorL 3 lands in m_equip_list[1][3].
            if (l.armorL <= 6 && l.weaponL != 0)
            {
                m_equip_list[l.weaponL - 1][l.armorL].Add(l.id);
                m_equip_name_list[l.weaponL - 1][l.armorL].Add(l.name);
            }
        }
        // Selectors stack downward in 30-unit steps from y = -30. The model selector sits at -30,
        // the seven equipment selectors at -60 to -240, and the effect selector 40 lower at -280.
        float _cy = -30f;
        m_occ_selecter_new = BuildSelecter(_cy, main_ui_root);
        m_occ_selecter_new.Init(string.Empty, false);
        m_occ_selecter_new.SetInfo(m_name_list, RefreshModelIndex, true, 0, null);

        // The equipment selectors are not built yet, so for a hero RefreshEquipIndex finds none
        // and the first model is built with an empty equipment list.
        RefreshModelIndex(m_model_index);

        for (int i = 0; i <= 6; ++i )
        {
            _cy -= 30f;
            ToolUiSelecter _sel = BuildSelecter(_cy, equip_root);
            _sel.Init(string.Empty, false);
            // Every equipment selector lists names from the first weaponL row. An empty slot gets
            // a single "null" entry so the selector has something to show.
            if (m_equip_name_list[0][i].Count == 0)
            {
                m_equip_name_list[0][i].Add("null");
            }
            _sel.SetInfo(m_equip_name_list[0][i], RefreshEquipIndex, true, m_equip_index_list[i], null);
            m_equip_sel_list.Add(_sel);
        }
        _cy -= 40f;
        m_effect_sel = BuildSelecter(_cy, equip_root);
        m_effect_sel.Init(string.Empty, false);
        m_effect_sel.SetInfo(m_effect_name_list, RefreshEffectIndex, true, m_current_effect_index, null);
        // Applies the default effect level and rebuilds the hero.
        RefreshEffectIndex(m_current_effect_index);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            // Plays Win, then queues a crossfade into Win_Idle when the model has that clip, so
            // the model settles into the idle after the win animation.
            m_current_go.GetComponent<Animation>().Play("Win");
            if (m_current_go.GetComponent<Animation>()["Win_Idle"] != null)
            {
                m_current_go.GetComponent<Animation>().CrossFadeQueued("Win_Idle");
            }
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            CloneHero();
            Debug.Log("克隆一个人");
        }
    }

    #region UI控件
    /// <summary>
    /// Instantiates the selector prefab under _root at unit scale and height _y, and binds it to
    /// the shared panel before returning its ToolUiSelecter.
    /// </summary>
    private ToolUiSelecter BuildSelecter(float _y, Transform _root)
    {
        GameObject _go = GameObject.Instantiate(UIselectPref) as GameObject;
        _go.transform.parent = _root;
        _go.transform.localScale = Vector3.one;
        _go.transform.localPosition = new Vector3(0f, _y, 0f);

        ToolUiSelecter _sel = _go.GetComponent<ToolUiSelecter>();
        _sel.Bound(m_selecter_panel);
        return _sel;
    }
    #endregion

    #region UI刷
    private void RefreshEffectIndex(int _index)
    {
        m_current_effect_index = _index;

        // Maps the five effect choices to level values 0, 4, 9, 12 and 15; any other index keeps
        // the previous value.
        switch (m_current_effect_index)
        {
            case 0:
                m_current_jx = 0;
                break;
            case 1:
                m_current_jx = 4;
                break;

            case 2:
                m_current_jx = 9;
                break;

            case 3:
                m_current_jx = 12;
                break;

            case 4:
                m_current_jx = 15;
                break;
        }
        RealRefreshHero();
    }

    /// <summary>
    /// _index is not read. Every selector's current index is collected, so one change rebuilds the
    /// whole outfit. The id comes from m_equip_list[0][slot][index], the row the selectors show; for
    /// example, slot 2 and index 1 give the second id for weaponL 1, armorL 2. Empty slots add no id.
    /// </summary>
    private void RefreshEquipIndex(int _index)
    {
        m_current_equip_list.Clear();

        for (int i = 0; i < m_equip_sel_list.Count; ++i )
        {
            int _index_show = m_equip_sel_list[i].GetIndex();
            if (_index_show < m_equip_list[0][i].Count)
            {
                m_current_equip_list.Add(m_equip_list[0][i][_index_show]);
            }

            m_equip_sel_list[i].SetIndex(_index_show);
        }

        RealRefreshHero();
    }

    private void RealRefreshHero()
    {
        // Only heroes are rebuilt; for a monster the call does nothing, so effect changes leave it
        // as it is.
        switch (m_current_model_type)
        {
            case ModelType.HERO:
                if (m_current_go != null)
                {
                    GameObject.Destroy(m_current_go);
                }

                // The model index is zero-based, while the avatar builder gets m_model_index + 1.
                // The new model is placed at the local origin and turned 180 degrees about Y.
                m_current_go = AvatarBank.GetSingle().GetAvatarModelByEquip(m_model_index + 1, m_current_equip_list, m_current_jx, true, curWing, "Sprite");
                equip_root.gameObject.SetActive(true);
                m_current_go.transform.localPosition = Vector3.zero;
                m_current_go.transform.rotation = Quaternion.Euler(0, 180, 0);
                break;
        }
    }

    private void CloneHero()
    {
        switch (m_current_model_type)
        {
            case ModelType.HERO:
                GameObject _go = AvatarBank.GetSingle().GetAvatarModelByEquip(m_model_index + 1, m_current_equip_list, m_current_jx, true, curWing, "Sprite");
                // Clones land at a random local offset of up to 0.5 on X and Z so they do not
                // overlap exactly. They are not kept in m_current_go.
                _go.transform.localPosition = new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f));
                _go.transform.rotation = Quaternion.Euler(0, 180, 0);
                break;
        }
    }

    /// <summary>
    /// Called by the model selector and once from Start.
    /// </summary>
    private void RefreshModelIndex(int _index)
    {
        if (m_current_go != null)
        {
            GameObject.Destroy(m_current_go);
        }

        m_model_index = _index;
        // Keeps the selector's shown index in step when this runs from code.
        m_occ_selecter_new.SetIndex(m_model_index);
        m_current_data = StaticDatar.G.m_model_list[m_model_index];
        m_current_model_type = (ModelType)m_current_data.mtype;
        switch (m_current_model_type)
        {
            case ModelType.HERO:
                equip_root.gameObject.SetActive(true);
                // The argument is ignored; RefreshEquipIndex reads the selectors and builds the
                // hero itself.
                RefreshEquipIndex(0);
                break;
            case ModelType.MONSTER:
                m_current_go = AvatarBank.GetSingle().GetMonsetrModel(m_current_data.id, "Sprite", false, false, true);
                equip_root.gameObject.SetActive(false);
                break;
        }

        // Both branches leave m_current_go set to the new model, which these lines place at the
        // origin, turned 180 degrees.
        m_current_go.transform.localPosition = Vector3.zero;
        m_current_go.transform.rotation = Quaternion.Euler(0, 180, 0);
    }
    #endregion
}
