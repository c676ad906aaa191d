/*
 * Shows a message for StayTime seconds, then over FadeTime fades it and moves it up before
 * destroying the object. t stays -1 until SetInfo starts the clock.
 */
using UnityEngine;

public class PopView : MonoBehaviour
{
    public UILabel tip;
    public UISprite bg;
    public Transform moveTrans;
    private bool disappear;
    public float StayTime = 3f;
    public float FadeTime = 0.5f;
    public float NextMsgTime = 1.1f;
    private float t = -1f;

    public void SetInfo(string msg)
    {
        tip.text = msg;
        t = 0f;
    }
    void Update()
    {
        if (t >= 0)
        {
            t += Time.deltaTime;
            if (t > FadeTime + StayTime)
            {
                Destroy(gameObject);
            }
            if (t > StayTime)
            {
                // Sine of remaining fraction: 1 at StayTime, 0 at the end. With StayTime 3 and
                // FadeTime 0.5, t 3.25 gives about 0.71.
                float alpha = Mathf.Sin((1.0f / 2.0f) * Mathf.PI * (FadeTime + StayTime - t) / FadeTime);
                // Moves by 4 × alpha each frame, not scaled by deltaTime, so the rise depends on
                // frame rate.
                moveTrans.localPosition += 4 * alpha * Vector3.up;
                tip.alpha = alpha;
                bg.alpha = alpha;
            }
        }
    }
}
