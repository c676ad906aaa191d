using UnityEngine;

/// <summary>
/// The black cover over the screen while the city scene is switched: Show puts it up, and with
/// fade it clears away by itself over FadeTime.
/// </summary>
public class Masker : MonoBehaviour
{
    public float FadeTime = 0.5f;
    private static Masker mInstance;

    void Awake()
    {
        mInstance = this;
        gameObject.SetActive(false);
    }

    public static void Show(bool fade)
    {
        if (mInstance == null)
        {
            return;
        }
        GameObject go = mInstance.gameObject;
        go.SetActive(true);
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = 1f;
        }
        if (fade)
        {
            TweenAlpha tween = TweenAlpha.Begin(go, mInstance.FadeTime, 0f);
            EventDelegate.Set(tween.onFinished, delegate { go.SetActive(false); });
        }
    }
}
