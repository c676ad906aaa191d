// Stand-in for NGUI's UIWidget: a rectangle with a colour, alpha, depth, size and pivot, found
// in the panel above it. No rendering.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public virtual Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    /// <summary>
    /// keepAspectRatio is ignored here; in NGUI, setting the width of a widget that keeps its
    /// aspect ratio also changes its height.
    /// </summary>
    public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
    public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }
    public Vector2 localSize { get { return new Vector2(width, height); } }
    public virtual Texture mainTexture { get { return null; } set { } }
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    // Where the pivot sits within the rectangle: (0,0) is the bottom left, (1,1) the top right.
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)pivot;
            return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f);
        }
    }

    // The four corners in local space: bottom left, top left, top right, bottom right.
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public virtual void MakePixelPerfect() { }

    public void SetRect(float x, float y, float width, float height)
    {
        Vector2 po = pivotOffset;
        this.width = Mathf.RoundToInt(width);
        this.height = Mathf.RoundToInt(height);
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(x + po.x * width, y + po.y * height, pos.z);
    }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector3[] c = localCorners;
        box.center = (c[0] + c[2]) * 0.5f;
        box.size = new Vector3(width, height, 0f);
    }

    /// <summary>
    /// Only the left and right anchors are applied here, setting the width and x; NGUI's UIWidget
    /// also applies the top and bottom anchors.
    /// </summary>
    protected override void OnAnchor()
    {
        if (leftAnchor.target == null || rightAnchor.target == null) return;
        float left = AnchorX(leftAnchor), right = AnchorX(rightAnchor);
        width = Mathf.RoundToInt(right - left);
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(left + pivotOffset.x * width, pos.y, pos.z);
    }
}
