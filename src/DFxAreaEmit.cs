/*
 * At a fixed interval, spawns clones of a hidden template at random points in a square around this
 * object, and can destroy itself after a set lifetime.
 */
using UnityEngine;

public class DFxAreaEmit : MonoBehaviour
{

    public GameObject pref;
    public float m_radius;
    public float m_emit_rate;
    public float m_life;

    /// <summary>
    /// Start copies m_emit_rate into this tick, so a rate of zero or less means nothing is ever
    /// emitted.
    /// </summary>
    private float m_emit_tick = -1;

    void Start()
    {
        pref.SetActive(false);
        m_emit_tick = m_emit_rate;
    }

    // Update is called once per frame
    void Update()
    {
        // A life of zero or less at start means the emitter is never destroyed by this check.
        if (m_life > 0) {
            m_life -= Time.deltaTime;
            if (m_life <= 0) {
                Destroy(this.gameObject);
            }
        }
        if (m_emit_tick > 0) {
            m_emit_tick -= Time.deltaTime;
            if (m_emit_tick <= 0) {
                // The overshoot below zero is dropped, so at 60 fps a rate of 0.5 emits about
                // every 0.5 to 0.52 seconds.
                m_emit_tick = m_emit_rate;
                /////----------生成对象
                GameObject go = (GameObject)Instantiate(pref);
                go.transform.parent = this.transform;
                go.transform.position = this.transform.position + new Vector3(Random.Range(-m_radius, m_radius), 0, Random.Range(-m_radius, m_radius));
                go.transform.localScale = pref.transform.localScale;
                // Unparenting keeps the world transform, so the clone ends up scaled by the
                // emitter's own scale and no longer follows the emitter.
                go.transform.parent = null;
                go.SetActive(true);
                AutoDes auto_des = go.AddComponent<AutoDes>();
                auto_des.m_des_time = 5f;
            }
        }
    }

    public void OnDrawGizmos()
    {
        // The radius is drawn in the emitter's local space, so it scales with the transform.
        if (!Application.isPlaying) {
            Matrix4x4 matrix = new Matrix4x4();
            matrix.SetTRS(this.transform.position, this.transform.rotation, this.transform.localScale);
            Gizmos.matrix = matrix;
            ToolUtility.DrawRound2D(Vector3.zero, m_radius);
        }
    }
}
