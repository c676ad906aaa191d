/*
 * Runs the world boss result screen as a chain of countdown timers stepped in Update. SetInfo
 * stores the result and calls Init, which resets the labels and reused award views, records the
 * level and exp range, locks the buttons and plays the opening animations. The center_anim timer,
 * reset by OnEnable, initializes bossInfo and calls PlayCenterAni, which arms the coin, exp-sound
 * and drop-item delays; bossInfoTick then plays bossInfo. The gold counts up, DropAwardItem shows
 * the rewards one after another, and ButtonAni finally calls ButtonFinish to unlock the buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;

public class WorldBossResultPage : View
{
    public float m_drop_item_fade_time = 0.25f;
    public const float mc_exp_lenght = 228;
    /// <summary>
    /// Countdowns on this page hold -1 while idle; a value of 0 or more means the countdown is
    /// running.
    /// </summary>
    private float m_drop_item_delay_tick = -1;
    public float m_drop_item_indev_time = 0.5f;
    public float m_exp_time = 1;
    /// <summary>
    /// Set by Init to m_exp_time divided by the number of levels spanned, counting the start level.
    /// </summary>
    private float m_current_exp_time = 1;
    private float m_exp_delay_tick = -1;
	
	public BossInfo bossInfo;
    private SinPveResultInfo m_info;

    public UILabel m_money_label;
   
    public GameObject m_item_root;
    public UILabel m_title_label;
    private int m_begin_level;
    private int m_target_level;
    private float m_target_exp_pro;
    private float m_begin_exp_pro;

    private List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();

    private float m_exp_coin_fade_tick = -1;
    public float m_exp_coin_fade_time = 1;

    private float m_exp_coin_delay_tick = -1;
    public float m_exp_coin_delay_time = 1;

    public float m_drop_item_delay_time;
    public float m_exp_delay_time;
    public ResultStar[] m_result_star_list;
    public ResultStar[] m_result_star_back_list;
    public UIAnimController[] BeginAniList;
    public UIAnimController[] CenterAniList;
    public UIAnimController ButtonAni;
    public UIAnimController LevelUpAni;
    public GameObject AwardItemPref;
    public GameObject m_button_root;
    public Transform HasStarRoot;
    public Transform NoStarRoot;

    public GameObject StarTipRoot;
    public GameObject TongJiBtn;

    public UILabel tiper;

    public float m_over_time = 5.3f;
    private float m_over_tick = -2;
	
	public float center_anim = 1.5f;
	
	/// <summary>
	/// Reset by OnEnable; bossInfo.Play runs when this reaches zero, after center_anim has already
	/// called bossInfo.Init.
	/// </summary>
	private float bossInfoTick = 2.0f;
	
	void  Start (){
	
	}
	
    public void OkB()
    {
        FightCenter.GetSingle().Lobby(true);
    }

	/// <summary>
	/// Restoring both timers here lets the center animation and boss info play again each time the
	/// page is shown.
	/// </summary>
	public void OnEnable()
	{
		center_anim = 1.5f;
		bossInfoTick =2.0f;
	}
	
    public void SetInfo(SinPveResultInfo _info)
    {
        m_info = _info;
        Init();
    }

    void Update()
    {
       // After the coin delay ends, it hands over to the fade countdown that animates the gold
       // label.
       if(m_exp_coin_delay_tick>=0)
       {
            m_exp_coin_delay_tick -= Time.deltaTime;
            if (m_exp_coin_delay_tick <= 0)
            {
                m_exp_coin_delay_tick = -1;
                m_exp_coin_fade_tick = m_exp_coin_fade_time;
            }
       }

       if (m_exp_delay_tick >= 0)
       {
             m_exp_delay_tick -= Time.deltaTime;
             if (m_exp_delay_tick <= 0)
             {
                 m_exp_delay_tick = -1;
                 SoundMgr.GetSingle().play_se("ui_progressbar",false,0,false);
             }
       }

       // Counts the gold up. With fade time 1, 0.25s left and gold 200: f = 0.75, so the label
       // reads 150.
       if (m_exp_coin_fade_tick >= 0)
        {
            m_exp_coin_fade_tick -= Time.deltaTime;
            if (m_exp_coin_fade_tick <= 0)
            {
                m_exp_coin_fade_tick = -1;
                // The last step writes the exact gold, so the int truncation in the lerp cannot
                // leave it short.
                m_money_label.text = m_info.gold.ToString();
            }
            else
            {
                float f = 1- m_exp_coin_fade_tick / m_exp_coin_fade_time;
                m_money_label.text = ((int)Mathf.Lerp(0, m_info.gold, f)).ToString();
               
            }
        }
	   
	   if(center_anim >=0)
	   {
		   center_anim -= Time.deltaTime;
		   if(center_anim <=0)
		   {		   				
			   bossInfo.Init();
               PlayCenterAni();
		   }
	   }
	   
		if(bossInfoTick >= 0)
		{
			bossInfoTick -= Time.deltaTime;
			
			if(bossInfoTick <=0)
			{
				bossInfo.Play();
			}
		}
	   
        if(m_drop_item_delay_tick >= 0)
        {
            m_drop_item_delay_tick -= Time.deltaTime;
            if (m_drop_item_delay_tick <= 0)
            {
                m_drop_item_delay_tick = -1;
                DropAwardItem();
                
            }
        }
    }

    /// <summary>
    /// Must run after m_info is set, since it reads the stage name, level record and exp record.
    /// </summary>
    public void Init()
    {
        m_title_label.text = m_info.stage_name;
        m_money_label.text = "0";

        // Award views are pooled across results, so old entries are cleared first.
        for(int i =0;i < m_item_views.Count;i++)
        {
            m_item_views[i].Clear();
        }


        m_begin_level = m_info.lv_record;
        m_target_level = GameInfo.UserInfo.Level;

        // With m_exp_time 1, lv_record 10 and current level 12, the result is 1 / 3 ≈ 0.33.
        m_current_exp_time = m_exp_time / (m_target_level - m_begin_level + 1);


        // Buttons stay unclickable until ButtonFinish turns their colliders back on.
        foreach (UIButton b in m_button_root.GetComponentsInChildren<UIButton>())
        {
            b.GetComponent<BoxCollider>().enabled = false;
        }

        m_begin_exp_pro = m_info.exp_pros_record;
        // A level-up uses the fixed 1.3 target; otherwise the target is the player's current exp
        // progress.
        if (m_begin_level != m_target_level)
        {
            m_target_exp_pro = 1.3f;
        }
        else
        {
            m_target_exp_pro = GameInfo.UserInfo.ExpProgress;
        }

        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }
		
		// The statistics button is shown only when LeftHeroList holds more than one hero.
		if(Single<FightState>.Instance.LeftHeroList.Count >1)
		{
			TongJiBtn.SetActive(true);
		}
		else
		{
			TongJiBtn.SetActive(false);
		}
    }

    /// <summary>
    /// Both branches lay out and play one view per reward; they differ only in the reward source,
    /// GetBaoXiangList or m_info.item_list.
    /// </summary>
    public void DropAwardItem()
    {
        if (m_info.has_box)//抽奖多个
        {
			Debug.Log("宝箱个数:" + Single<FightState>.Instance.GetBaoXiangList.Count);
            for (int i = 0; i < Single<FightState>.Instance.GetBaoXiangList.Count; i++)
            {
                if (m_item_views.Count <= i)
                {
                    // The first slot reuses the prefab's own object; later slots are clones
                    // parented beside it.
                    if (m_item_views.Count == 0)
                        m_item_views.Add(AwardItemPref.GetComponent<ResultAwardItem>());
                    else
                    {

                        GameObject g = UnityEngine.Object.Instantiate(AwardItemPref) as GameObject;
                        m_item_views.Add(g.GetComponent<ResultAwardItem>());
                        g.transform.parent = AwardItemPref.transform.parent;

                    }
                }

                (m_item_views[i].gameObject).transform.localScale = Vector3.one;
                (m_item_views[i].gameObject).transform.localPosition = new Vector3(-i * 115, 0, 0);

             

            }

            // If the list is empty the loop never runs and the buttons unlock after 0.01.
            float time = 0.01f;
            for (int i = 0; i < Single<FightState>.Instance.GetBaoXiangList.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(true);
                m_item_views[i].Play(Single<FightState>.Instance.GetBaoXiangList[i], i * m_drop_item_indev_time,  m_drop_item_fade_time,m_info.has_box);
                // Each item starts i * m_drop_item_indev_time late. With 3 items, 0.5 and 0.25,
                // the last one ends at 1.25, and that time is handed to ButtonAni.
                time = i * m_drop_item_indev_time + m_drop_item_fade_time;
            }
            ButtonAni.Play(ButtonFinish,time);

            //隐藏多余物品
            if (Single<FightState>.Instance.GetBaoXiangList != null)
            {
                // Pooled views left over from an earlier, longer result are hidden.
                for (int i = Single<FightState>.Instance.GetBaoXiangList.Count; i < m_item_views.Count; i++)
                {
                    m_item_views[i].gameObject.SetActive(false);
                }
            }
        }
        else//普通奖励
        {
            for (int i = 0; i < m_info.item_list.Count; i++)
            {
                if (m_item_views.Count <= i)
                {
                    if (m_item_views.Count == 0)
                        m_item_views.Add(AwardItemPref.GetComponent<ResultAwardItem>());
                    else
                    {

                        GameObject g = UnityEngine.Object.Instantiate(AwardItemPref) as GameObject;
                        m_item_views.Add(g.GetComponent<ResultAwardItem>());
                        g.transform.parent = AwardItemPref.transform.parent;

                    }
                }

                (m_item_views[i].gameObject).transform.localScale = Vector3.one;
                (m_item_views[i].gameObject).transform.localPosition = new Vector3(-i * 115, 0, 0);



            }

            float time = 0.01f;
            for (int i = 0; i < m_info.item_list.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(true);
                // Same staging as the box branch, using the result's item list.
                m_item_views[i].Play(m_info.item_list[i] as ItemModel, i * m_drop_item_indev_time, m_drop_item_fade_time,m_info.has_box);
                time = i * m_drop_item_indev_time + m_drop_item_fade_time;
            }
            ButtonAni.Play(ButtonFinish, time);

            //隐藏多余物品
            if (m_info.item_list != null)
            {
                for (int i = m_info.item_list.Count; i < m_item_views.Count; i++)
                {
                    m_item_views[i].gameObject.SetActive(false);
                }
            }
        }
        
    }


    public void TongJi()
    {
        UIHandler.Instance.ShowPage("FightTongjiPage");
    }

    /// <summary>
    /// Called once center_anim runs out. It starts the center animations and arms the three delays
    /// that drive the coin count, the progress sound and the item drop.
    /// </summary>
    public void PlayCenterAni()
    {
        Debug.Log("Play Center");
        for (int i = 0; i < CenterAniList.Length; i++)
        {
            CenterAniList[i].Play();
        }
		m_drop_item_delay_tick = m_drop_item_delay_time;
        m_exp_coin_delay_tick = m_exp_coin_delay_time;
        m_exp_delay_tick = m_exp_delay_time;
    }

   

    /// <summary>
    /// Passed to ButtonAni.Play by DropAwardItem, so the buttons unlock only after the award items
    /// have played.
    /// </summary>
    private void ButtonFinish()
    {
        foreach (UIButton b in m_button_root.GetComponentsInChildren<UIButton>())
        {
            b.GetComponent<BoxCollider>().enabled = true;
        }

        m_over_tick = -1;

    }
}
