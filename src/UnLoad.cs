/*
 * Removes the GameObject this component sits on as soon as it awakes.
 */
using UnityEngine;

public class UnLoad : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject);
    }
}
