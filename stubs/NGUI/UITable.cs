// Stand-in for NGUI's UITable: places its children one after another by the size of their
// widgets, columns to a row (0: one row), downwards, with padding around each.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    /// <summary>
    /// Only None and Alphabetic exist here, while NGUI's UITable can also sort its children
    /// horizontally, vertically or by a custom comparison.
    /// </summary>
    public enum Sorting { None, Alphabetic }

    public int columns = 0;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;

    public override void Reposition()
    {
        List<Transform> list = GetChildList(sorting == Sorting.Alphabetic);
        int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
        int rows = (list.Count + cols - 1) / cols;
        Bounds[] bounds = new Bounds[list.Count];
        float[] colWidth = new float[cols], rowHeight = new float[rows];
        for (int i = 0; i < list.Count; ++i)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            Vector3 s = list[i].localScale;
            bounds[i] = new Bounds(Vector3.Scale(b.center, s), Vector3.Scale(b.size, s));
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float top = 0f;
        for (int y = 0; y < rows; ++y)
        {
            float left = 0f;
            for (int x = 0; x < cols && y * cols + x < list.Count; ++x)
            {
                Transform t = list[y * cols + x];
                Bounds b = bounds[y * cols + x];
                t.localPosition = new Vector3(left + padding.x - b.min.x, -(top + padding.y) - b.max.y, t.localPosition.z);
                left += colWidth[x] + padding.x * 2f;
            }
            top += rowHeight[y] + padding.y * 2f;
        }
    }
}
