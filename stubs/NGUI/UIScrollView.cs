// Stand-in for NGUI's UIScrollView: moves its panel over the content, keeping the clipping area
// in place by shifting the panel's clip offset the other way. The host drags it through a
// UIDragScrollView (see UICamera.Notify with "OnPress" and "OnDrag").
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public bool disableDragIfFits;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;
    bool mPressed;

    public bool isDragging { get; private set; }

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    // Scrolls so that the content's point at (x, y) — 0 the left or top edge, 1 the right or
    // bottom edge — meets the same point of the view.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 cr = p.baseClipRegion;
        Vector2 soft = p.clipSoftness;
        float cx = cr.x + p.clipOffset.x, cy = cr.y + p.clipOffset.y;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        float ox = Mathf.Lerp(b.min.x + hx - soft.x, b.max.x - hx + soft.x, x);
        float oy = Mathf.Lerp(b.max.y - hy + soft.y, b.min.y + hy - soft.y, y);
        Vector3 move = new Vector3(canMoveHorizontally ? cx - ox : 0f, canMoveVertically ? cy - oy : 0f, 0f);
        MoveRelative(move);
        if (updateScrollbars && verticalScrollBar != null && canMoveVertically) verticalScrollBar.value = y;
    }

    // Scrolls back to the content's pivot.
    public void ResetPosition()
    {
        UIWidget.Pivot pv = contentPivot;
        int i = (int)pv;
        SetDragAmount(i % 3 * 0.5f, i / 3 * 0.5f, true);
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed) return;
        if (isDragging)
        {
            isDragging = false;
            if (onDragFinished != null) onDragFinished();
            if (onMomentumMove != null) onMomentumMove();
        }
        if (onStoppedMoving != null) onStoppedMoving();
    }

    public void Drag(Vector2 delta)
    {
        if (!mPressed) return;
        if (disableDragIfFits && Fits()) return;
        if (!isDragging)
        {
            isDragging = true;
            DisableSpring();
            if (onDragStarted != null) onDragStarted();
        }
        MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
    }

    bool Fits()
    {
        UIPanel p = panel;
        if (p == null) return true;
        Vector3 size = NGUIMath.CalculateRelativeWidgetBounds(transform).size;
        Vector2 view = p.GetViewSize();
        return (!canMoveHorizontally || size.x <= view.x) && (!canMoveVertically || size.y <= view.y);
    }
}
