using UnityEngine;

/// <summary>
/// Lines up its active children from left to right, each as wide as its widgets, with spacing
/// between them, the whole row centred on this object (e.g. a cost: icon, amount, note).
/// </summary>
public class AutoLayout : MonoBehaviour
{
    public float spacing = 4f;

    public void Reposition()
    {
        float total = 0f;
        int count = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            total += NGUIMath.CalculateRelativeWidgetBounds(child).size.x;
            count++;
        }
        total += spacing * Mathf.Max(0, count - 1);

        float x = -total / 2f;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(child);
            Vector3 pos = child.localPosition;
            pos.x = x - bounds.min.x;
            child.localPosition = pos;
            x += bounds.size.x + spacing;
        }
    }
}
