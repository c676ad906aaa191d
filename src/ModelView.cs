using UnityEngine;
using GameCore;

/// <summary>
/// Turns the model shown on a page around its vertical axis while the player drags across it.
/// </summary>
public class ModelView : MonoBehaviour
{
    public Transform model;
    public float speed = 0.5f;
    private bool mDragging = false;
    private float mLastX;

    void Update()
    {
        if (model == null)
        {
            mDragging = false;
            return;
        }
        if (InputProxy.TouchDown(0) && !InputProxy.IsUIRaycast(0))
        {
            mDragging = true;
            mLastX = InputProxy.TouchPosition(0).x;
        }
        else if (mDragging && InputProxy.Touch(0))
        {
            float x = InputProxy.TouchPosition(0).x;
            model.Rotate(Vector3.up, (mLastX - x) * speed, Space.World);
            mLastX = x;
        }
        else
        {
            mDragging = false;
        }
    }
}
