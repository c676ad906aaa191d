/*
 * Pulses its object's scale along a sine while enabled: 1 + amplitude * sin(speed * t).
 */
using UnityEngine;

public class SinScale : MonoBehaviour
{
    public float amplitude = 0.1f;
    public float speed = 5f;
    float mTime;

    void OnEnable()
    {
        mTime = 0;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        transform.localScale = Vector3.one * (1 + amplitude * Mathf.Sin(speed * mTime));
    }
}
