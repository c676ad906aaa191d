using UnityEngine;

/// <summary>
/// While enabled, turns the camera a few degrees with the phone's tilt around the rotation it had
/// when enabled, and puts it back when disabled.
/// </summary>
public class GyroControl : MonoBehaviour
{
    public float maxAngle = 5f;
    private Quaternion mRestRotation;

    void OnEnable()
    {
        mRestRotation = transform.localRotation;
    }

    void OnDisable()
    {
        transform.localRotation = mRestRotation;
    }

    void Update()
    {
        Vector3 tilt = Input.acceleration;
        transform.localRotation = mRestRotation * Quaternion.Euler(-tilt.y * maxAngle, tilt.x * maxAngle, 0f);
    }
}
