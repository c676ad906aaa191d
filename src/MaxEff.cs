/*
 * Fades a label in and out each second along a sine curve, switching its text between maxVal and a
 * blue MAX tag after every fade.
 */
using UnityEngine;

public class MaxEff : MonoBehaviour
{
    public UILabel maxLabel;
    public string maxVal;
    float t;
    int index;
    void OnEnable()
    {
        t = 0f;
    }
    void Update()
    {
        t += Time.deltaTime;
        maxLabel.alpha = Mathf.Sin(Mathf.PI * t);
        if (t > 1)
        {
            index += 1;
            t = 0;
            // Odd counts show the tag and even counts show maxVal.
            if (index % 2 == 0)
            {
                index = 0;
                maxLabel.text = maxVal;
            }
            else
                maxLabel.text = " [0090FF](MAX)";
        }
    }
}
