/*
 * Shows a countdown from 300 seconds as minutes and zero-padded seconds, stopping at 0:00.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WarUIer : MonoBehaviour
{
    const float mc_time_limit = 300;
    public UILabel m_time_label;
    public UILabel m_part_label;

    ObscuredFloat m_time;
	// Use this for initialization
	void Start ()
    {
        Debug.Log("jere", gameObject);
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_time += Time.deltaTime;
        float temp = mc_time_limit - (float)m_time;
        if (temp < 0)
        {
            temp = 0;
        }
        // An elapsed time of 65.5 leaves 234.5, shown as 3:54.
        int mm = (int)temp / 60;
        int ss = (int)temp % 60;

        m_time_label.text = mm + ":" + ss.ToString("00");
	}

    public void Go()
    {

    }

}
