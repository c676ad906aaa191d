// Stand-in for NGUI's UIRect: the base of widgets and panels, with an alpha and anchors that
// place its left and right edges against other objects. No rendering.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }

    public void UpdateAnchors()
    {
        OnAnchor();
    }

    public void ResetAndUpdateAnchors()
    {
        OnAnchor();
    }

    protected virtual void OnAnchor() { }

    // The position of a horizontal anchor in the space of this rect's parent.
    protected float AnchorX(AnchorPoint a)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, a.target);
        return Mathf.Lerp(b.min.x, b.max.x, a.relative) + a.absolute;
    }
}
