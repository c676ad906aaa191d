/*
 * Runs the post-fight dice draw. RefreshView resets the page and starts a fade, FadeInFinish hides
 * the main camera and loads the Roll scene, and LoadFinish grabs the dice objects and plays the
 * opening animation. AniFinish then lays out one award card per entry in the fight's roll award
 * list at shuffled slots. Each RollB checks VIP level and diamonds, plays a dice clip named after
 * the next card's slot, and after the first roll sends a Lots request. When the roll timer in
 * Update expires, the card is greyed out, the counters advance and the next cost is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class FightExternPage : View {
    //骰子动画
    GameObject Saizi;
    private SaiziLogic m_sai_zi_logic;
    //骰子开始的位置
    private int m_index = 0;
    /// <summary>
    /// Seconds left in the current dice animation; -1 means idle, and RollB refuses to roll unless
    /// it is exactly -1.
    /// </summary>
    private float m_rotate_tick = -1;
    //抽奖次数
    private int m_roll_num = 0;
    //骰子那边
    public GameObject RollGo;
    public GameObject QuitGo;
    //支付钱的界面
    public UILabel m_cost_label;
    public GameObject m_cost_root;
    //奖励
    public GameObject AwardRoot;
    public GameObject AwardUnitPref;
    private List<GameObject> AwardGoList;
    public UIAnimController m_begin_ani;
    public UIAnimController m_roll_button_in_ani;
    public UIAnimController m_roll_button_out_ani;
    public UIAnimController m_roll_button_in1_ani;
    public UIAnimController m_quit_button_in_ani;
    public UIAnimController m_roll_button_out1_ani;
    public UIAnimController m_init_ani;
    public UIAnimController m_roll_button_in1_guide_ani;
    public TweenAlpha m_fade_tw;
    public UISprite m_black_sprite;
    public GameObject m_offset;


    void Awake()
    {
    }
	void OnDestroy () {
    }

    public override void RefreshView()
    {
        base.RefreshView();
        SetInfo();
    }
	void Start () 
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
        if( m_rotate_tick > 0 )
        {
            m_rotate_tick -= Time.deltaTime;
            if(m_rotate_tick <= 0)
            {
                m_rotate_tick = -1;
                // Card indices equal list positions, so the matching card is the one at m_index.
                for(int i = 0 ; i < AwardGoList.Count ; i++)
                {
                    if (AwardGoList[i].GetComponent<FightExternUnit>().GetIndex() == m_index)
                    {
                        AwardGoList[m_index].GetComponent<FightExternUnit>().SetFinish();
                    }
                }
                m_roll_num += 1;
                m_index += 1;
                m_sai_zi_logic.PlayFx();
                // After the first roll, outside forced guide, the roll and quit buttons animate
                // in, and the cost panel appears when the roll button animation ends.
                if (m_roll_num == 1)
                {
                    if (Single<GuideCenter>.Instance.IsInForceGuide == false)
                    {
                        m_roll_button_in1_ani.Play(RollInAgainDel);
                        m_quit_button_in_ani.Play(null);
                    }
                }
                // While cards remain, the next roll's price is shown; after the last card the cost
                // panel hides and the roll button leaves.
                if (m_roll_num < AwardGoList.Count)
                {
                    m_cost_label.text = StaticDatar.G.m_stageLots_dic[m_roll_num].sub.ToString();
                }
                else
                {
                    //抽奖结束了
                    m_cost_root.SetActive(false);
                    m_roll_button_out1_ani.Play(null);
                }
                SoundMgr.GetSingle().play_se( "ui_skilltab", false );
            }
        }
    }
    public void RollB()
    {
        // Six rolls is a hard stop whatever the card count, and a running dice animation also
        // blocks input.
        if( m_roll_num == 6 ) {
            return;
        }
        if( m_rotate_tick != -1 )
        {
            return;
        }

        // Cost and VIP level come from the lots table entry for this roll number; if either check
        // fails, a one-button dialog is shown and nothing is spent.
        int cost = StaticDatar.G.m_stageLots_dic[m_roll_num].sub;
        int need_vip = StaticDatar.G.m_stageLots_dic[m_roll_num].vip;
        if( GameInfo.UserInfo.Vip < need_vip ) {
            Single<UIHandler>.Instance.ShowDialog( DialogStyle.DS_ConfirmOnly, string.Empty,
                                            StaticDataMgr.GetStr( "NeedVip", need_vip ) );
            return;
        }

        if (GameInfo.UserInfo.Diamond < cost)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, 
                                                StaticDataMgr.GetStr("ZuanShiBuZu"));
            return;
        }
        // The first roll resets the dice to the origin (LoadFinish had offset it by 5) and plays a
        // 1.13 s clip; later rolls play the "r" variant for 1.933 s and send the Lots request.
        // Clip names are the card's slot plus one, so a card shuffled to slot 4 plays "5" or "5r".
        if (m_roll_num == 0)
        {
            m_rotate_tick = 1.13f;
            Saizi.transform.localPosition = new Vector3(0, 0, 0);
            Saizi.GetComponent<Animation>().Play((AwardGoList[m_index].GetComponent<FightExternUnit>().GetNum() + 1).ToString());
        }
        else
        {            
            m_rotate_tick = 1.933f;
            Saizi.GetComponent<Animation>().Play((AwardGoList[m_index].GetComponent<FightExternUnit>().GetNum() + 1).ToString() + "r");
            //这里要发协议了
            NetworkArgument param = new NetworkArgument();
            param.AddParam("$id", GameInfo.Cookie);
            NetworkHandler.Instance.Request(NetworkCommand.Lots, param, OnLots);
        }
        
        // In forced guide, the roll button is swapped for the quit button after a single roll.
        if (Single<GuideCenter>.Instance.IsInForceGuide == true)
        {
            RollGo.SetActive(false);
            QuitGo.SetActive(true);
        }
    }

    private void OnLots(uint id, object msg)
    {
        News Response = msg as News;

        // The response only syncs cached user data; the reveal in Update does not wait for it.
        GameInfo.SyncUserDataAndGetResult(Response.cache, false, false, true);
        
    }
    public void QuitB()
    {
        // Restores the main camera hidden by FadeInFinish before returning to the lobby.
        MainCamera.GetSingle().gameObject.SetActive(true);
        FightCenter.GetSingle().Lobby(true);
    }
    private void LoadFinish()
    {
        // These objects live in the Roll scene, so they can only be found once the async load has
        // finished.
        Saizi = GameObject.Find("RollRoot/ShaiziRoot/Shaizi").gameObject;
        m_sai_zi_logic = GameObject.Find("RollRoot/ShaiziRoot").gameObject.GetComponent<SaiziLogic>();
        Saizi.transform.localPosition = new Vector3(5, 0, 0);
        m_cost_root.SetActive(false);
        m_roll_num = 0;
        m_rotate_tick = -1;
        m_begin_ani.Play(AniFinish);
        // Cards kept from an earlier draw are hidden until AniFinish sets them up again.
        if (AwardGoList != null)
        {
            for(int i = 0 ; i < AwardGoList.Count ; i++)
            {
                AwardGoList[i].SetActive(false);
            }
        }
    }
    public void SetInfo()
    {
        m_index = 0;
        m_init_ani.Play(null);
        m_offset.SetActive(false);
        if (AwardGoList != null)
        {
            for (int i = 0; i < AwardGoList.Count; i++)
            {
                AwardGoList[i].SetActive(false);
            }
        }
        m_black_sprite.enabled = true;
        m_fade_tw.enabled = true;
        m_fade_tw.ResetToBeginning();
        m_fade_tw.Play(true);
    }

    public void FadeInFinish()
    {
        MainCamera.GetSingle().gameObject.SetActive(false);
        m_offset.SetActive(true);
        God.GetSingle().CloseSelf();
        // The camera is turned off and the God view closed before the Roll scene loads; LoadFinish
        // continues the flow.
        Single<SceneMgr>.Instance.LoadAsync("Roll", LoadFinish);
        m_fade_tw.enabled = false;
        m_black_sprite.enabled = false;

    }

    private void AniFinish()
    {
        if (AwardGoList == null)
        {
            // The template itself serves as the first card; further cards are cloned when needed
            // and kept for reuse in later draws.
            AwardGoList = new List<GameObject>();
            AwardGoList.Add(AwardUnitPref);
        }

        // Pool of free slot numbers; each card takes a random one and removes it, so positions
        // form a shuffle, e.g. with 3 awards the picks could be slots 2, 0, 1 at x 260, 0, 130.
        List<int> list = new List<int>();
        for(int i = 0 ; i < Single<FightState>.Instance.roll_award_list.Count ; i++)
        {
            list.Add(i);
        }
        for (int i = 0; i < Single<FightState>.Instance.roll_award_list.Count; i++)
        {
            if (AwardGoList.Count <= i)
            {
                GameObject go = UnityEngine.Object.Instantiate(AwardUnitPref) as GameObject;
                go.transform.parent = AwardUnitPref.transform.parent;
                go.transform.localScale = AwardUnitPref.transform.localScale;
                AwardGoList.Add(go);
            }
            int index = Random.Range(0, list.Count);
            int temp_index = list[index];
            AwardGoList[i].transform.localPosition = new Vector3(temp_index * 130, 0, 0);
            list.RemoveAt(index);

            List<int> award_temp = Single<FightState>.Instance.roll_award_list[i];
            // Each award entry is read as two ints, passed in order to GetItemModeById.
            ItemModel im = GameInfo.GetItemModeById(award_temp[0], award_temp[1]);
            AwardGoList[i].gameObject.SetActive(true);
            // The card receives its list index and its slot; the slot doubles as its dice face and
            // its reveal delay.
            AwardGoList[i].GetComponent<FightExternUnit>().SetInfo(i, temp_index, im);
        }
        // Forced guide moves the buttons, shows only the roll button and waits for the player;
        // otherwise the first roll starts on its own.
        if (Single<GuideCenter>.Instance.IsInForceGuide)
        {
            m_cost_root.SetActive(false);
            //位置的微调.
            RollGo.transform.localPosition = new Vector3(0,  - 238, 0);
            QuitGo.transform.localPosition = new Vector3(0, - 238, 0);
            QuitGo.SetActive(false);
            RollGo.SetActive(true);
            m_roll_button_in1_guide_ani.Play(RollInAgainGuideDel);
        }
        else
        {
            RollB();
        }
    }

    private void RollInAgainDel()
    {
        m_cost_root.SetActive(true);
    }
    private void RollInAgainGuideDel()
    {
        Single<GuideCenter>.Instance.CheckPoint("EndAni");
    }
    
}
