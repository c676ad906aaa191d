/*
 * Rotates the object by curve-driven offsets added to a base local rotation, after an optional
 * delay. Normalized time runs from 0 to 1 over _duration seconds, and each enabled axis adds its
 * curve value times _multiplier degrees. OnEnable sets the delay and Start records the base
 * rotation. Update then advances time, re-bases at each cycle end and writes the rotation.
 */
using UnityEngine;

public class Object_Rotate : MonoBehaviour
{
    public bool _loop;
    public float _delay;
    public float _duration = 1f;
    public float _multiplier = 360f;
    public bool _rotateX;
    public AnimationCurve _curveX = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public bool _rotateY;
    public AnimationCurve _curveY = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public bool _rotateZ;
    public AnimationCurve _curveZ = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private float _time;
    private Vector3 _rot;

    private void Start()
    {
        _rot = gameObject.transform.localEulerAngles;
    }

    private void Update()
    {
        _time += Time.deltaTime / _duration;
        if (_time < 0)
            return;
        // At a cycle end the current angles become the new base, so looping keeps adding on from
        // where it stopped. The offset for time 0 is still applied in this frame.
        if (_time > 1f)
        {
            _time = 0f;
            _rot = transform.localEulerAngles;
            if (!_loop)
                enabled = false;
        } // if
        
        Vector3 euler = new Vector3(0f, 0f, 0f);
        euler.x = _rotateX ? _curveX.Evaluate(_time) * _multiplier : 0f;
        euler.y = _rotateY ? _curveY.Evaluate(_time) * _multiplier : 0f;
        euler.z = _rotateZ ? _curveZ.Evaluate(_time) * _multiplier : 0f;
        transform.localEulerAngles = _rot + euler;
    } // Update()

    private void OnEnable()
    {
        // A negative start time makes the delay. For example, _delay 0.5 and _duration 2 give
        // -0.25, which reaches 0 after 0.5 seconds. _duration is assumed nonzero.
        _time = -_delay / _duration;
    } // OnEnable()
} // Object_Rotate
