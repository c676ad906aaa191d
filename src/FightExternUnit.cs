/*
 * Displays one award card in the dice draw. SetInfo fills it with an item view, numbers it by its
 * slot and starts a delayed fade-in. Update waits out the delay, then slides the card down 40
 * units while raising its widgets' alpha. SetFinish marks the card as drawn by showing the
 * finished overlay and greying the widgets.
 */
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public class FightExternUnit : MonoBehaviour {
    const float m_fade_in_time = 0.2f;
    const float mc_delay_time = 0.1f;

    public GameObject m_finish_root;
    public GameObject m_normal_root;
    public UILabel tiper;

    private ItemView m_item_view;
    private Vector3 m_bpos;
    private Vector3 m_epos;
    private ObscuredInt m_index = 0;
    private ObscuredInt m_num = 0;
    /// <summary>
    /// Delay before the fade-in, 0.1 s per slot, so cards appear one after another from left to
    /// right.
    /// </summary>
    private ObscuredFloat m_delay_tick = -1;
    private ObscuredFloat m_fade_in_tick = -1;


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The fade is paused while the delay runs; even a zero delay costs one frame, because the
        // check is >= 0.
        if( m_delay_tick >= 0 ) {
            m_delay_tick -= Time.deltaTime;
            if(m_delay_tick < 0)
            {
                m_delay_tick = -1;
            }
            return;
        }
        if( m_fade_in_tick > 0 ) {
            m_fade_in_tick -= Time.deltaTime;
            if( m_fade_in_tick <= 0 ) {
                m_fade_in_tick = -1;
                transform.localPosition = m_epos;
                foreach( var item in m_normal_root.GetComponentsInChildren<UIWidget>() ) {
                    item.alpha = 1;
                }
            } else {
                // With 0.05 s left of 0.2, rate is 0.75: the card is three quarters of the way
                // down at alpha 0.75.
                float rate = 1f - m_fade_in_tick / m_fade_in_time;
                transform.localPosition = Vector3.Lerp( m_bpos, m_epos, rate );
                foreach( var item in m_normal_root.GetComponentsInChildren<UIWidget>() ) {
                    item.alpha = rate;
                }
            }
        }
	}
    public int GetIndex()
    {
        return m_index;
    }
    public int GetNum() {
        return m_num;
    }
    public void SetInfo( int _index, int _num , ItemModel _im )
    {
        m_index = _index;
        m_num = _num;
        m_finish_root.SetActive(false);
        //这里稍微延迟下
        m_delay_tick = mc_delay_time * _num;
        // The item view is found or created once and then reused; its collider is destroyed and
        // CanOperate cleared so the icon does not react to input.
        if( m_item_view == null ) {
            //不知道有没有相同名字的图标在界面上.
            ItemView view = gameObject.GetComponentInChildren<ItemView>();
            if( view == null ) {
                GameObject go = Single<UIHandler>.Instance.GetUnitInstance( "ItemUnit" );
                go.transform.parent = m_normal_root.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                view = go.GetComponent<ItemView>();
            }
            view.CanOperate = false;
            Destroy( view.GetComponent<BoxCollider>() );
            m_item_view = view;
        }
        // Colours are reset to white to undo the grey from SetFinish on a reused card, then alpha
        // drops to 0 for the fade-in.
        foreach( var item in m_normal_root.GetComponentsInChildren<UIWidget>() ) {
            item.color = Color.white;
        }
        m_item_view.Initialize(_im);
        foreach( var item in m_normal_root.GetComponentsInChildren<UIWidget>() ) {
            item.alpha = 0;
        }
        // Shows the slot plus one, the same number as the dice clip that lands on this card.
        tiper.text = (_num + 1).ToString();

        //展现
        m_epos = transform.localPosition;
        m_bpos = m_epos + new Vector3( 0, 40, 0 );

        transform.localPosition = m_bpos;
        m_fade_in_tick = m_fade_in_time;
    }

    public void SetFinish()
    {
        m_finish_root.SetActive(true);
        foreach( var item in m_normal_root.GetComponentsInChildren<UIWidget>() ) {
            item.color = Color.gray;
        }
    }
}
