// Stand-in for NGUI's UIDragScrollView: hands presses and drags on its object to a scroll view,
// by default the one above it.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnEnable()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnPress(bool pressed) { if (scrollView != null) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (scrollView != null) scrollView.Drag(delta); }
}
