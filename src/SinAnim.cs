/*
 * Bobs its object up and down along a sine while enabled, around where it stood when enabled.
 */
using UnityEngine;

public class SinAnim : MonoBehaviour
{
    public float amplitude = 10f;
    public float speed = 3f;
    float mTime;
    Vector3 mOrigin;

    void OnEnable()
    {
        mTime = 0;
        mOrigin = transform.localPosition;
    }

    void OnDisable()
    {
        transform.localPosition = mOrigin;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        transform.localPosition = mOrigin + Vector3.up * amplitude * Mathf.Sin(speed * mTime);
    }
}
