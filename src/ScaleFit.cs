using UnityEngine;

/// <summary>
/// Scales a full-screen picture (the loading background) so that it covers the screen whatever
/// its shape, keeping the picture's proportions.
/// </summary>
public class ScaleFit : MonoBehaviour
{
    public void Refresh()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null || widget.width == 0 || widget.height == 0 || Screen.height == 0)
        {
            return;
        }
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float height = root != null ? root.activeHeight : Screen.height;
        float width = height * Screen.width / Screen.height;
        float scale = Mathf.Max(width / widget.width, height / widget.height);
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
