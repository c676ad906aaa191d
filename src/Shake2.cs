/*
 * Shakes the object's local position by jumping between its start position and a diagonal offset
 * that shrinks to zero over time seconds. Play stops any running Shake coroutine, restores the
 * recorded start position and restarts the coroutine, which records the position, runs the shake
 * and puts the object back.
 */
using UnityEngine;
using System.Collections;

public class Shake2 : MonoBehaviour
{
    private Vector3? startPosition;
    private float playingSize;
    public float strength = 1;
    public float time = 1;
    public float frequence = 30;

    public void Play()
    {
        if (time == 0)
            return;
        // Prevent infinite shaking
        if (playingSize > strength)
            return;
        if (gameObject.activeSelf)
        {
            StopCoroutine("Shake");
        }
        if (startPosition != null)
            transform.localPosition = (Vector3)startPosition;
        if (gameObject.activeInHierarchy)
            StartCoroutine("Shake");
    }

    /// <summary>
    /// 按strength，time，frequence持续抖动；
    /// </summary>
    IEnumerator Shake()
    {
        float lostTime = 0;
        startPosition = transform.localPosition;
        playingSize = strength;
        // Example: strength 1, time 1 and frequence 30 jump every 1/30 s, with an offset that
        // starts at (1, -1) and loses 1 per second.
        float sizeDec = playingSize / time;
        float repositionDelta = 1 / frequence;
        // Starting at one full interval makes the first jump happen on the first frame.
        float repositionLostTime = repositionDelta;
        bool reset = false;
        while (lostTime < time)
        {
            if (repositionLostTime >= repositionDelta)
            {
                repositionLostTime -= repositionDelta;
                float shiftX = 0;
                float shiftY = 0;

                if (!reset)
                {
                    shiftX = playingSize;
                    shiftY = -playingSize;
                    reset = true;
                }
                else
                {
                    shiftX = 0;
                    shiftY = 0;
                    reset = false;
                }

                // Z is set to 0 during the shake and restored at the end.
                transform.localPosition = new Vector3(startPosition.Value.x + shiftX, startPosition.Value.y + shiftY, 0);
            }
            yield return null;
            lostTime += Time.deltaTime;
            repositionLostTime += Time.deltaTime;
            playingSize -= sizeDec * Time.deltaTime;
        }
        transform.localPosition = (Vector3)startPosition;
        playingSize = 0;
    }
}
