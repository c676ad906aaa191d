/*
 * Keeps a sprite stretched and rotated each frame, in the editor too, so that it spans from
 * StartPoint to EndPoint, trimmed by Cutoff when the sprite is centered.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class LinkedLine : MonoBehaviour
{
    public Transform StartPoint;

    public Transform EndPoint;

    public float Cutoff;

    private UISprite mLineSprite;

    void Awake()
    {
        mLineSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        if (StartPoint == null || EndPoint == null)
        {
            return;
        }

        // With a left pivot the sprite sits at StartPoint, and its width is the distance divided
        // by the x world scale, floored; e.g. a distance of 5 at scale 0.01 gives width 500.
        if (mLineSprite.pivot == UIWidget.Pivot.Left)
        {
            transform.position = StartPoint.position;
			mLineSprite.width = Mathf.FloorToInt(Vector3.Magnitude(EndPoint.position - StartPoint.position) / transform.lossyScale.x);
            transform.rotation = Quaternion.FromToRotation(Vector3.right, EndPoint.position - StartPoint.position);
        }
        else if (mLineSprite.pivot == UIWidget.Pivot.Center)
        {
            transform.position = (EndPoint.position + StartPoint.position) / 2;
            // Cutoff applies only to a centered pivot; e.g. 500 minus floor(40.7) gives 460, and
            // Max keeps the width from going negative.
            mLineSprite.width = Mathf.Max(0, Mathf.FloorToInt(Vector3.Magnitude(EndPoint.position - StartPoint.position) / transform.lossyScale.x) - Mathf.FloorToInt(Cutoff));
            transform.rotation = Quaternion.FromToRotation(Vector3.right, EndPoint.position - StartPoint.position);
        }
    }
}
