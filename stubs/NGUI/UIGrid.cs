// Stand-in for NGUI's UIGrid: places its children in cells of a fixed size, row by row
// (Horizontal) or column by column (Vertical), maxPerLine to a line (0: one line), in the order
// that sorting gives.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;

    List<Transform> GetChildList()
    {
        List<Transform> list = GetChildList(sorting == Sorting.Alphabetic);
        if (sorting == Sorting.Horizontal) return list.OrderBy(t => t.localPosition.x).ToList();
        if (sorting == Sorting.Vertical) return list.OrderBy(t => -t.localPosition.y).ToList();
        return list;
    }

    public override void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Vertical
                ? new Vector3(cellWidth * y, -cellHeight * x, depth)
                : new Vector3(cellWidth * x, -cellHeight * y, depth);
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            // Moves the whole block so that its pivot point sits at the grid's origin.
            int p = (int)pivot;
            float px = p % 3 * 0.5f, py = 1f - p / 3 * 0.5f;
            int cols = arrangement == Arrangement.Vertical ? maxY : maxX;
            int rows = arrangement == Arrangement.Vertical ? maxX : maxY;
            Vector3 shift = new Vector3(Mathf.Lerp(0f, cols * cellWidth, px), Mathf.Lerp(-rows * cellHeight, 0f, py), 0f);
            foreach (Transform t in list) t.localPosition -= shift;
        }
    }
}
