/*
 * Plays a cutscene built from the CgInterFace steps among its children, on a scene clock of
 * total_time seconds. Begin optionally fades and waits one second before RealBegin. RealBegin
 * starts every step, turns off main camera rendering, opens the skip control and applies mSpeed.
 * Update ticks the steps until the clock runs out. RelOver then ends every step, destroys this
 * object and calls the finish callback. Skip takes that same ending early. ForceSkip pauses, ends
 * the steps and tears down without calling back.
 */
using System;
using System.Collections.Generic;

using GameCore;

using UnityEngine;

public class CgRoot : MonoBehaviour
{
	/// <summary>
	/// Cached by GetSingle after the first scene search.
	/// </summary>
	static CgRoot _single;

	MiniClientEngine m_engine;
	CoreEngine m_core_enginie;
	
	public float mSpeed = 1f;
	public bool mDebug=false;
	public bool mDisFog=false;
	public bool mFadeIn=false;
	public bool mFadeOut=false;      //淡出 
	public bool mCanSkip = true;
	public bool mAwake = false;      //直接进入cg,没有过度
	/// <summary>
	/// Set by Skip so repeat requests are ignored until the next Begin.
	/// </summary>
	private bool mReadySkip = false;

	public float total_time = 10f;
	bool m_pause;

	/// <summary>
	/// Seconds of scene time left; -1 means not running.
	/// </summary>
	float tick = -1.0f;

	CgFinishDel m_finish_del;

	List<CgInterFace> m_cg_element_list = new List<CgInterFace>();

	/// <summary>
	/// Animations frozen by SwitchPause and restored when unpausing.
	/// </summary>
	List<Animation> m_recore_ani_list = new List<Animation>();

	public static CgRoot GetSingle()
	{
		if(_single == null)
		{
			// Once the cached root is destroyed, Unity's null check treats it as null, so the next
			// call searches again.
			_single = FindObjectOfType<CgRoot>();
		}
		return _single;
	}

	void Start()
	{
	}
	
	public void Begin(CgFinishDel _finish_del)
	{
        mReadySkip = false;
		
        // Clears any speed left from an earlier run. mSpeed is applied only when the steps start
        // in RealBegin.
        Time.timeScale = 1;
        
        if (mDisFog)
        {
            RenderSettings.fog = false;
        }

        m_finish_del = _finish_del;
        
        if (mFadeIn && !mDebug)
        {
            // With mAwake only FadeOut runs, otherwise FadeInOut. Either way, the steps start one
            // second later.
            if (mAwake)
            {
                Fader.FadeOut();
            }
            else
            {
                Fader.FadeInOut();
            }

            Single<TimerMgr>.Instance.Wait("CgRootW", 1f, RealBegin);
		}
		else
		{
			RealBegin();
		}
    }

    void RealBegin()
    {
        if (!mDebug)
        {
            MainCamera.GetSingle().SwitchRender(false);
        }

        tick = total_time;

        // Steps are appended, not replaced, so the list must be empty (after Release) before a new
        // run, or every step is ticked twice.
        CgInterFace[] temps = transform.GetComponentsInChildren<CgInterFace>();

        foreach (CgInterFace ele_temp in temps)
        {
            m_cg_element_list.Add(ele_temp);
            ele_temp.Init(this);
            ele_temp.Begin();
        }

        Debug.Log("RealBegin canSkip:" + mCanSkip);
		
        if (mCanSkip)
			CgSkipControl.Instance.Begin(this);
		// Applied after the steps' Begin calls. Frame time is then scaled, so a speed of 2 plays a
		// 10 s scene in about 5 real seconds.
		Time.timeScale = mSpeed;
    }

    void OnGUI()
    {
        if (mDebug)
        {
            // Editor-only replay button. Debug mode also skips the fades and leaves main camera
            // rendering on.
            if (Application.isEditor && GUI.Button(new Rect(0, Screen.height - 30, 100, 30), "Play"))
            {
                Begin(null);
            }
        }
    }

	void Update()
	{
		if(m_pause)
		{
			return;
		}

		if(tick > 0.0f)
		{
			// A 0.5 s hitch advances the steps and the clock by only 0.1 s.
			float dtime = Mathf.Min(Time.deltaTime,0.1f);
			for(int i=0;i<m_cg_element_list.Count;i++)
			{
				m_cg_element_list[i].LogicUpdate(dtime);
			}
			
			tick -= dtime;
			if(tick <= 0.0f)
			{
				// -1 stops further ticks while the fade-out timer is pending, and the time scale
				// returns to 1 for the ending.
				tick = -1.0f;
				
				//end
				
				Time.timeScale = 1;
				
				if(mFadeOut && !mDebug)
				{
					Fader.FadeInOut();
					// A named timer, so OnDestroy can cancel it if the root is destroyed first.
					Single<TimerMgr>.Instance.Wait("CGRootRelOver",1.0f,RelOver);
				}
				else
				{
					RelOver();
				}
			}
		}
	}
	
	public void ForceSkip()
	{
		// Pausing first stops Update from ticking. This path restores fog and main camera
		// rendering itself and never calls the finish callback.
		SwitchPause(true);
		Single<UIHandler>.Instance.HideControl("PlotControl");
		Single<UIHandler>.Instance.HideControl("CgSkipControl");
		Time.timeScale = 1;
		
		for(int i=0;i<m_cg_element_list.Count;i++)
		{
			m_cg_element_list[i].End();
		}
		Destroy(gameObject);
        if (mDisFog)
        {
            RenderSettings.fog = true;
        }
		Single<TimerMgr>.Instance.Remove("CgRootW");
		MainCamera.GetSingle().SwitchRender(true);
	}

	void OnDestroy()
	{
		// Cancels pending endings so RelOver cannot run after the root is gone.
		Single<TimerMgr>.Instance.Remove("CgRootW");
		Single<TimerMgr>.Instance.Remove("CGRootSkipOver");
		Single<TimerMgr>.Instance.Remove("CGRootRelOver");
	}

	public void Skip()
	{
		// Makes repeat taps do nothing while the fade-out ending is pending.
		if (mReadySkip)
		{
			return;
		}
		
		mReadySkip = true;
		Single<UIHandler>.Instance.HideControl("PlotControl");
		
		// Clearing tick keeps Update from reaching the normal ending as well, so RelOver runs
		// once.
		tick = -1.0f;
		Time.timeScale = 1;
		
		if(mFadeOut && !mDebug)
		{
			Fader.FadeInOut();
			Single<TimerMgr>.Instance.Wait("CGRootSkipOver",1.0f,RelOver);
		}
		else
		{
			RelOver();
		}
	}

	void RelOver()
	{
		for(int i=0;i<m_cg_element_list.Count;i++)
		{
			m_cg_element_list[i].End();
		}
		
		if (gameObject != null)
		{
	        Destroy(gameObject);
		}

        // Destroy takes effect at the end of the frame, so the callback and the log below still
        // see a live gameObject.
        if (m_finish_del != null)
        {
            m_finish_del();
        }

        if (mDisFog)
        {
            RenderSettings.fog = true;
        }

        Debug.LogWarning(Time.time + " EndCg:" + gameObject.name);
		
		Single<UIHandler>.Instance.HideControl("CgSkipControl");
	}

	public void SwitchPause(bool _pause)
	{
		m_pause = _pause;

		if(m_pause)
		{
			// Only animations on objects that also carry a CgCamera are frozen, and others keep
			// playing. Setting the default clip's speed to 0 holds its frame, so unpausing resumes
			// from there.
			Animation[] temp_list = GetComponentsInChildren<Animation>();     
			for(int i=0;i<temp_list.Length;i++)
			{
				if(temp_list[i].transform.GetComponent<CgCamera>()==null)
					continue;
				
				if(temp_list[i].isPlaying)
				{
					m_recore_ani_list.Add(temp_list[i]);
					temp_list[i][temp_list[i].clip.name].speed = 0.0f;
				}
			}
		}
		else
		{
			//recover exist ani
			for(int i=0;i<m_recore_ani_list.Count;i++)
			{
				// Restores speed 1, whatever the speed was before pausing.
				m_recore_ani_list[i][m_recore_ani_list[i].clip.name].speed = 1.0f;
			}
			m_recore_ani_list.Clear();
		}
	}

	public void Release()
	{		
		Debug.Log("m_cg_element_list.Count" + m_cg_element_list.Count);


		// If the scene never started, the list is empty, so the steps are collected here to make
		// sure each still gets Release.
		if(m_cg_element_list.Count==0)
		{
			CgInterFace[] temps = transform.GetComponentsInChildren<CgInterFace>();
			foreach(CgInterFace ele_temp in temps)
			{
				m_cg_element_list.Add(ele_temp);
			}
		}

		for(int i=0;i<m_cg_element_list.Count;i++)
		{
			m_cg_element_list[i].Release();
		}

		m_cg_element_list.Clear();

		m_recore_ani_list.Clear();

		Debug.Log("Clear!");
	}
}
