/*
 * Spreads this transform's active children evenly across a UIWidget's width or height, in edit
 * mode as well as in play. Reposition counts the active children, then centres each one in an
 * equal cell of the widget along RestrictedDirection. A lone child is centred on the widget.
 * Setting RepositionNow triggers one pass from Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RestrictionLayout : MonoBehaviour
{
    public UIWidget Widget;
    public UIScrollView.Movement RestrictedDirection;
    public bool RepositionNow;
    void Awake()
    {
        if (Widget == null)
        {
            Widget = GetComponent<UIWidget>();
        }
    }
    void Update()
    {
        if (RepositionNow)
        {
            RepositionNow = false;
            Reposition();
        }
    }
    public void Reposition()
    {
        if (Widget == null)
        {
            return;
        }
        int count = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                count++;
            }
        }
        int i = 0;
        // The widget's position is converted into this transform's local space, so the layout
        // follows the widget wherever it sits.
        Vector3 relativePos = transform.InverseTransformPoint(Widget.transform.position);
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                // Child bounds are used so that each child's visual centre, not its pivot, lands
                // on the cell centre.
                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child);
                if (count > 1)
                {
                    // With more than one child, directions other than Horizontal and Vertical
                    // leave the children where they are.
                    switch (RestrictedDirection)
                    {
                        case UIScrollView.Movement.Horizontal:
                            {
                                int width = Widget.width;
                                float cellWidth = (float)width / count;
                                // Example: a width of 300 with 3 children gives cells of 100 and
                                // centres at -100, 0 and 100; -width / 2 uses integer division, so
                                // a width of 301 starts at -150.
                                child.localPosition = relativePos + new Vector3(-width / 2 + cellWidth * i + cellWidth / 2 - b.center.x, 0, child.localPosition.z);

                            }
                            break;
                        case UIScrollView.Movement.Vertical:
                            {
                                int height = Widget.height;
                                float cellHeight = (float)height / count;
                                // Cells fill from the bottom up, so the first active child sits
                                // lowest.
                                child.localPosition = relativePos + new Vector3(0,  -height / 2 + cellHeight * i + cellHeight / 2 - b.center.y, child.localPosition.z);

                            }
                            break;

                    }
                }
                else
                {
                    // A single child is offset by its full bounds centre, z included.
                    child.localPosition = relativePos - b.center;
                }

                i++;
            }
        }
    }
}
