/*
 * Shows one battle unit in the scene and keeps it in step with its CoreSprite. It is either built
 * from a core directly, or built from hero info first and bound later through JiHuo. Methods that
 * read m_core need that binding first. Animation is chosen from a stack of status animations and a
 * move lock. Material and colour requests are kept as lists. Release destroys the object, after
 * which Update does nothing and GetPos falls back to the core.
 */
using System.Collections.Generic;
using UnityEngine;

//
// 战斗单位（表现层）：CoreSprite 的显示对象。模型资源缺失，用空的占位物体
//
public class ClientSprite
{
    CoreSprite m_core;
    GameObject m_go;
    AvatarUnit m_avatar;
    Animation m_ani;
    JDmodel m_model_info;
    GameObject m_girl_go;
    List<string> m_mat_list = new List<string>();
    List<string> m_status_ani_list = new List<string>();
    List<Color> m_color_list = new List<Color>();
    Vector3 m_move_dir;
    bool m_moving;
    bool m_pos_lock;
    bool m_move_ani_lock;
    bool m_area_show = true;
    string m_cur_ani = string.Empty;

    /// <summary>
    /// The hero-info constructor runs first and places the object from the raw info. The core's
    /// position and forward then replace that placement.
    /// </summary>
    public ClientSprite(CoreSprite _core) : this(_core.GetRawInfo())
    {
        m_core = _core;
        m_go.transform.position = _core.GetPos();
        m_go.transform.rotation = Quaternion.LookRotation(_core.GetFowrad());
    }

    // 先建显示对象，JiHuo 时再绑定逻辑单位
    public ClientSprite(R3HeroInfo info)
    {
        m_go = new GameObject("Sprite_" + info.id);
        m_go.transform.position = info.position;
        m_go.transform.rotation = info.rotate;
        m_ani = m_go.AddComponent<Animation>();
        // A monster's model takes precedence over the hero's model_id.
        int model = info.monster != null ? info.monster.model : info.model_id;
        if (StaticDatar.G.m_model_dic.ContainsKey(model))
            m_model_info = StaticDatar.G.m_model_dic[model] as JDmodel;
        // The fallback is used when the id is absent or the entry is not a JDmodel, so
        // GetModelInfo and GetCenter always have an object to read.
        if (m_model_info == null)
            m_model_info = new JDmodel();
    }

    public void Update(float _dtime)
    {
        if (m_go == null)
            return;
        // While the position lock is set, the object stays where it was put instead of following
        // the core.
        if (!m_pos_lock)
            m_go.transform.position = m_core.GetPos();
        // Turning is skipped for a zero forward, which has no direction to look along.
        if (m_core.IsMoving() && m_core.GetFowrad() != Vector3.zero)
            m_go.transform.rotation = Quaternion.LookRotation(m_core.GetFowrad());
    }

    public CoreSprite GetCore() { return m_core; }
    public CoreSprite Gcs() { return m_core; }
    public int GetID() { return m_core.GetID(); }
    public bool GetTeam() { return m_core.GetTeam(); }
    public R3HeroInfo GetRawInfo() { return m_core.GetRawInfo(); }
    public SpriteType GetSpriteType() { return m_core.GetRawInfo().m_type; }
    public bool IsSelf() { return GetSpriteType() == SpriteType.SELF; }
    public ClientSprite GetTarget()
    {
        CoreSprite t = m_core.GetTarget();
        // The core's target is mapped back to its display sprite through the engine by id. The
        // result is null when there is no target or no sprite with that id.
        return t == null ? null : God.GetSingle().GetEngine().Clienter.GetSprite(t.GetID());
    }
    public GameObject GetGo() { return m_go; }
    /// <summary>
    /// After Release sets m_go to null, the core's position is used instead.
    /// </summary>
    public Vector3 GetPos() { return m_go != null ? m_go.transform.position : m_core.GetPos(); }
    public Vector3 GetCenter() { return GetPos() + new Vector3(0, m_model_info.head_y * 0.5f, 0); }
    public void Focus(ClientSprite _target)
    {
        m_core.SetTarget(_target == null ? null : _target.GetCore());
        if (_target != null)
            LookAt(_target);
    }
    public Animation GetAni() { return m_ani; }
    public JDmodel GetModelInfo() { return m_model_info; }
    public AvatarUnit GetAvatarUnit()
    {
        if (m_avatar == null)
            m_avatar = m_go.GetComponent<AvatarUnit>();
        return m_avatar;
    }

    // ---- 动画
    public void PlayAni(string _name, bool _loop = false, bool _force = false, bool _a = false, bool _b = false, SkillPauseInfo _pause = null)
    {
        // While the move lock is on, only a forced call or "Dead" plays. For example,
        // PlayAni("Run") is dropped but PlayAni("Dead") still plays.
        if (m_move_ani_lock && !_force && _name != "Dead")
            return;
        m_cur_ani = _name;
        if (m_ani != null)
            m_ani.Play(_name);
    }
    /// <summary>
    /// Nothing plays at zero HP. Otherwise the most recently pushed status animation wins, else
    /// "Idle". For example, pushing "Stun" then "Freeze" plays Freeze, and popping Freeze plays
    /// Stun again.
    /// </summary>
    public void ResetIdle(bool _force)
    {
        if (m_core.GetHp() > 0)
            PlayAni(m_status_ani_list.Count > 0 ? m_status_ani_list[m_status_ani_list.Count - 1] : "Idle", true, _force);
    }
    /// <summary>
    /// The forced reset lets status changes show even under the move lock. Remove drops only the
    /// first match, so a name pushed twice needs two pops.
    /// </summary>
    public void PushStatusAni(string _ani) { m_status_ani_list.Add(_ani); ResetIdle(true); }
    public void PopStatusAni(string _ani) { m_status_ani_list.Remove(_ani); ResetIdle(true); }
    public void SwitchMoveAniLock(bool _lock) { m_move_ani_lock = _lock; }

    // ---- 材质与颜色（占位物体无渲染，只记录）
    public void PushMat(string _mat) { m_mat_list.Add(_mat); }
    public void PopMat(string _mat) { m_mat_list.Remove(_mat); }
    public void PushColor(Color _c) { m_color_list.Add(_c); }
    public void PopColor(Color _c) { m_color_list.Remove(_c); }
    /// <summary>
    /// The clone copies the live object and its pose; ReleaseClone destroys it.
    /// </summary>
    public GameObject CloneAvatar(string _mat)
    {
        GameObject go = Object.Instantiate(m_go);
        go.transform.position = m_go.transform.position;
        go.transform.rotation = m_go.transform.rotation;
        return go;
    }
    public void ReleaseClone(GameObject _go) { Object.Destroy(_go); }
    public void ChangeModel(int _model) { }
    public void ChangeModel(R3HeroInfo _info) { }
    public void BoundGirlGo(GameObject _go)
    {
        // Parenting makes the attached object follow the sprite. Passing null clears the field
        // without detaching the previous one.
        m_girl_go = _go;
        if (_go != null)
            _go.transform.parent = m_go.transform;
    }

    // ---- 移动
    public void BeginMove(Vector3 _dir)
    {
        m_move_dir = _dir;
        m_moving = true;
        // A zero direction keeps the current facing but still starts the looping Run.
        if (_dir != Vector3.zero)
            SetRotate(Quaternion.LookRotation(_dir));
        PlayAni("Run", true);
    }
    public void Move(Vector3 _pos)
    {
        Vector3 dir = _pos - GetPos();
        // The height difference is dropped so the sprite turns only around the vertical.
        dir.y = 0;
        BeginMove(dir);
    }
    public void FinishMove()
    {
        m_moving = false;
        // Unforced, so the move lock can keep the current animation.
        ResetIdle(false);
    }
    public void SetRotate(Quaternion _rot) { m_go.transform.rotation = _rot; }
    /// <summary>
    /// The speed is not used; the rotation is applied at once.
    /// </summary>
    public void SetRotate(Quaternion _rot, float _speed) { m_go.transform.rotation = _rot; }
    public void LookAt(ClientSprite _target)
    {
        if (_target == null) return;
        Vector3 dir = _target.GetPos() - GetPos();
        // Flattened so the sprite turns only around the vertical; a zero direction leaves the
        // facing unchanged.
        dir.y = 0;
        if (dir != Vector3.zero)
            SetRotate(Quaternion.LookRotation(dir));
    }
    public void LookAt(ClientSprite _target, float _speed) { LookAt(_target); }
    public void SetPosLock(bool _lock) { m_pos_lock = _lock; }
    public void ResetAgent() { m_go.transform.position = m_core.GetPos(); }
    public void SwitchAreaShow(bool _show) { m_area_show = _show; }

    // ---- 生死
    public void HpCheck()
    {
        // Forced so that death plays over any lock.
        if (m_core.GetHp() <= 0)
            PlayAni("Dead", false, true);
    }
    public void Reborn()
    {
        // Reactivates, snaps to the core position, and forces the current idle or status
        // animation.
        m_go.SetActive(true);
        m_go.transform.position = m_core.GetPos();
        ResetIdle(true);
    }
    public void JiHuo(CoreSprite _core)
    {
        // Binds the logic unit and moves to it; the rotation is left as it was.
        m_core = _core;
        m_go.transform.position = _core.GetPos();
        m_go.SetActive(true);
    }
    public void DisApear() { m_go.SetActive(false); }
    public void Release()
    {
        if (m_go != null)
            Object.Destroy(m_go);
        // The null reference makes Update return early and GetPos use the core.
        m_go = null;
    }
}
