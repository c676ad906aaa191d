/*
 * Shows a popup of an effect label and a value. SetInfo starts the timer, and the popup stays for
 * StayTime seconds. It then fades and drifts upward over FadeTime and destroys itself.
 */
using UnityEngine;

public class AttrPopView : MonoBehaviour
{
    public UILabel effectLabel;
    public UILabel valueLabel;
    public UISprite bg;
    public Transform moveTrans;
    public CenterizedWidgetContainer Center;
    bool disappear = false;
    float t = -1f;
    public float StayTime = 1.0f;
    public float FadeTime = 0.3f;
    public float NextMsgTime = 0.6f;
    public void SetInfo(string effect,string value)
    {
        effectLabel.text = effect;
        valueLabel.text= value;
        t = 0;
        Center.Reposition();
    }
	void Update () {
        if (t >= 0)
        {
            t += Time.deltaTime;
            if (t > FadeTime + StayTime) Destroy(gameObject);
            if (t > StayTime)
            {
                // f falls from 1 to 0 across the fade; e.g. StayTime 1, FadeTime 0.3 and t 1.15
                // give sin(0.5·π/2) ≈ 0.71, so the popup rises 4·0.71 units that frame at 71%
                // alpha.
                float f =  Mathf.Sin((StayTime + FadeTime - t) / FadeTime * Mathf.PI / 2);
                moveTrans.localPosition += Vector3.up * 4 * f;
                effectLabel.alpha = f;
                valueLabel.alpha = f;
                bg.alpha = f;
            }
        }
	}
}
