/*
 * Spawns a monster model beside a sprite, plays one animation on it and binds it to that sprite.
 * The model is released after a delay. DoLogic places the model using the sprite's position and
 * orientation. Update counts down the disappear time and returns the model to AvatarBank.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RaCallNvWuShen : IAction
{
    public RaCallNvWuShen(int _id, int _model_id, string _ani,Vector3 _offset,float _scale,float _disaper_time)
    {
        m_id = _id;
        m_model = _model_id;
        m_ani = _ani;
        // The offset is given in hundredths of a unit, so 150 becomes 1.5.
        m_offset = _offset * 0.01f;
        m_scale = _scale;
        // The disappear time is given in milliseconds: 2000 becomes 2 seconds. If it is not
        // positive, Update never sets m_finish.
        m_dis_time = _disaper_time * 0.001f;
    }

    public override void DoLogic()
    {
        m_go = AvatarBank.GetSingle().GetMonsetrModel(m_model, "Sprite", false, false, true);
        if (m_go == null)
        {
            // The action ends at once if no model could be fetched, and nothing is bound to the
            // sprite.
            m_finish = true;
            return;
        }
        var cs = m_client_engine.GetSprite(m_id);
        // The offset is read in the sprite's own frame: z along its forward axis, y along up and x
        // along right.
        m_go.transform.position = cs.GetPos() +
                                  cs.GetGo().transform.forward * m_offset.z +
                                  cs.GetGo().transform.up * m_offset.y +
                                  cs.GetGo().transform.right * m_offset.x;
        m_go.transform.localScale = new Vector3(1, 1, 1)*m_scale;
        m_go.transform.rotation = cs.GetGo().transform.rotation;
        var ani = m_go.GetComponent<Animation>();
        ani.Play(m_ani);
        cs.BoundGirlGo(m_go);

    }

    public override void Update(float _dtime)
    {
        if (m_dis_time>0.0f)
        {
            m_dis_time -= _dtime;
            if (m_dis_time <= 0.0f)
            {
                // This pushes the counter further below zero, so the countdown branch cannot run a
                // second time.
                m_dis_time -= 1.0f;
                if (m_go!=null)
                {
                    AvatarBank.GetSingle().ReleaseGo(m_go);
                }
                m_finish = true;
            }
        }
    }

    private ObscuredInt m_id;
    private ObscuredInt m_model;
    private string m_ani;
    private Vector3 m_offset;
    private ObscuredFloat m_scale;
    private ObscuredFloat m_dis_time;
    private GameObject m_go;
}
