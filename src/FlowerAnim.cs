/*
 * Animates a row of letter sprites as a band of brightness that moves one slot every 0.1 seconds.
 * Meanwhile the background sprite's alpha pulses between 0.5 and 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerAnim : MonoBehaviour
{
    public List<UISprite> Letters;
    int index;
    float t;
    private float mTime;
    public UISprite bg;
	// Use this for initialization
	void Awake () 
    {
        foreach (var item in Letters)
        {
            item.alpha = 0.0f;
        }
	}

    void OnEnable()
    {
        // Starting t at 0.1 makes the direct Update call below apply a step immediately when the
        // object is enabled.
        t = 0.1f;
        Update();
    }
	void Update () 
    {
        t += Time.deltaTime;
        mTime+=Time.deltaTime;
        // alpha = 0.5·|sin(2·mTime)| + 0.5; for example, mTime 0 gives 0.5 and mTime π/4 gives 1.
        bg.alpha=0.5f*Mathf.Abs(Mathf.Sin(mTime*2f))+0.5f;
        if (t >= 0.1f)
        {

            index = index % Letters.Count;
            // remain is each letter's distance from the head at index: 0 gets 0.2, 1 gets 0.5, 2–4
            // get 0.8, 5–7 get 1.0, and farther letters get 0. With 10 letters and index 3, letter
            // 3 is 0.2, letter 4 is 0.5, letters 5–7 are 0.8, letters 8, 9 and 0 are 1.0, and
            // letters 1 and 2 are 0.
            for (int i = index; i < index + Letters.Count; i++)
            {
                int newIndex = i % Letters.Count;
                int remain = i - index;
                if (remain == 0)
                {
                    Letters[newIndex].alpha = 0.2f;
                }else if(remain == 1)
                {
                    Letters[newIndex].alpha = 0.5f;
                }else if(remain<=4)
                {
                    Letters[newIndex].alpha = 0.8f;
                }
                else if (remain <= 7)
                {
                    Letters[newIndex].alpha = 1.0f;
                }
                else
                {
                    Letters[newIndex].alpha = 0.0f;
                }
            }
            index++;

            t = 0;
        }
	}
}
