/*
 * Moves the object by curve-driven offsets added to a base local position, after an optional
 * delay. It works like the rotation script: time is normalized to 0–1 over _duration, and each
 * enabled axis adds its curve value times _multiplier. At every cycle end the current position
 * becomes the new base, so loops keep adding distance.
 */
using UnityEngine;

public class Object_Translate : MonoBehaviour
{
    public bool _loop;
    public float _delay;
    public float _duration = 1f;
    public float _multiplier = 1f;
    public bool _translateX;
    public AnimationCurve _curveX = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public bool _translateY;
    public AnimationCurve _curveY = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public bool _translateZ;
    public AnimationCurve _curveZ = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private float _time;
    private Vector3 _pos;

    private void Start()
    {
        _pos = gameObject.transform.localPosition;
    }

    private void Update()
    {
        _time += Time.deltaTime / _duration;
        if (_time < 0)
            return;
        if (_time > 1f)
        {
            // Re-basing on the position already reached makes each loop start from the last one's
            // end point instead of the original spot.
            _time = 0f;
            _pos = transform.localPosition;
            if (!_loop)
                enabled = false;
        }

        Vector3 pos = new Vector3(0f, 0f, 0f);
        pos.x = _translateX ? _curveX.Evaluate(_time) * _multiplier : 0f;
        pos.y = _translateY ? _curveY.Evaluate(_time) * _multiplier : 0f;
        pos.z = _translateZ ? _curveZ.Evaluate(_time) * _multiplier : 0f;
        transform.localPosition = _pos + pos;
    }

    private void OnEnable()
    {
        // Setting the time to -delay/duration makes Update wait _delay seconds before motion
        // begins, and again on every re-enable.
        _time = -_delay / _duration;
    }
}
