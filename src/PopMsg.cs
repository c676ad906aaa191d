/*
 * Plays a one-second popup: after Init the message rises from y -50 to y 0 while fading; at t =
 * 0.5 it sits at y -25 with alpha 0.75, and at t = 1 it hides.
 */
using UnityEngine;

public class PopMsg : Node
{
    private Vector3 sPos = new Vector3(17f, -50f, -6f);
    private Vector3 ePos = new Vector3(17f, 0f, -6f);
    public UILabel msgLabel;

    private float t = -1f;
    public void Init(string info)
    {
        t = 0;
        msgLabel.text = info;
        Trans.localScale = Vector3.one;
        Go.SetActive(true);
    }

    void Update()
    {
        if (t < 0) return;

        t += Time.deltaTime;
        Trans.localPosition = Vector3.Lerp(sPos, ePos, t);
        msgLabel.alpha = 1 - t / 2f;
        if (t >= 1)
        {
            t = -1;
            Go.SetActive(false);
        }
    }
}
