/*
 * Each LateUpdate, places the camera distance units behind the target along world Z and height
 * units above it, then aims at it; the defaults give an offset of (0, 5, -10).
 */
using UnityEngine;

public class GodCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;

    void LateUpdate()
    {
        if (!target) return;
        transform.position = target.position;
        transform.position -= Vector3.forward * distance;
        transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
        transform.LookAt(target);
    }
}
