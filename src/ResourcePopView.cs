/*
 * Shows an icon with effect text for StayTime, then fades all three widgets and raises them over
 * FadeTime before destroying itself.
 */
using UnityEngine;

public class ResourcePopView : MonoBehaviour
{
    public UILabel effectLabel;
    public UISprite iconSprite;
    public UISprite bg;
    public Transform moveTrans;
    private bool disappear;
    public float StayTime = 1f;
    public float FadeTime = 0.3f;
    public float NextMsgTime = 0.6f;
    private float t = -1f;
	public CenterizedWidgetContainer repos;

    public void SetInfo(string effect, string icon)
    {
        effectLabel.text = effect;
        iconSprite.spriteName = icon;
		// Repositions after text and sprite are set, so layout uses the new sizes.
		repos.Reposition();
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
                // Same curve as PopView: alpha falls from 1 at StayTime to 0 at StayTime plus
                // FadeTime; with these defaults, t 1.15 gives about 0.71.
                float alpha = Mathf.Sin((1.0f / 2.0f) * Mathf.PI * (FadeTime + StayTime - t) / FadeTime);
                moveTrans.localPosition += 4 * alpha * Vector3.up;
                effectLabel.alpha = alpha;
                iconSprite.alpha = alpha;
                bg.alpha = alpha;
            }
        }
    }
}
