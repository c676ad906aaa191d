/*
 * Shows a red full-screen overlay whose layout is chosen by one code passed to Show. A positive
 * code also starts a countdown: Update rewrites the sub-label each frame with the remaining whole
 * seconds until it expires. Close only hides the root.
 */
using UnityEngine;

public class FightRedScreen : MonoBehaviour
{
    public GameObject Root;
    public GameObject SubRoot;
    public UILabel SubLabel;
    public UILabel TipLabel;

    /// <summary>
    /// Countdown seconds; -1 or 0 means no countdown is running.
    /// </summary>
    float m_time = -1;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_time > 0)
        {
            m_time -= Time.deltaTime;

            // At expiry the last text stays; otherwise the localized format gets the truncated
            // seconds left.
            if (m_time <= 0)
                m_time = -1;
            else
                SubLabel.text = Localization.Get(StaticDataMgr.GetStr("MiaoHouFuHuo"), (int)m_time);
        }
	}

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="_time">
    //-2: 不出现字体
    //-1: 出现不带副文本的提示
    // 0: 击杀BOSS tip
    //>0: 其他情况
    /// </param>
    public void Show(int _time)
    {
        Root.SetActive(true);

        if (_time == -2)
        {
            SubRoot.SetActive(false);
            TipLabel.enabled = false;
        }
        else if(_time == -1)
        {
            SubRoot.SetActive(false);
            TipLabel.enabled = true;
        }
        else if (_time == 0)
        {
            SubRoot.SetActive(true);
            SubLabel.text = StaticDataMgr.GetStr("JiShaBossHouFuHuo");
            TipLabel.enabled = true;
        }
        else
        {
            SubRoot.SetActive(true);
            TipLabel.enabled = true;
        }

        // Only positive codes start the countdown; for them the sub-label text is first written on
        // the next Update.
        m_time = _time;
    }

    public void Close()
    {
        Root.SetActive(false);
    }
}
