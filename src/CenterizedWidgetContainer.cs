using UnityEngine;

public class CenterizedWidgetContainer : MonoBehaviour
{
    /// <summary>
    /// If set to 'true', the script will reposition the widgets only once, turning itself off afterwards.
    /// </summary>

    public bool RepositionNew = false;

    public bool PixalPerfect = true;

    private void Update()
    {
        if (this.RepositionNew)
        {
            this.Reposition();
            this.RepositionNew = false;
        }
    }

    public void Reposition()
    {
        var relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
        if (PixalPerfect)
        {
            transform.localPosition = new Vector3(Mathf.FloorToInt(-relativeBounds.center.x), Mathf.FloorToInt(transform.localPosition.y), Mathf.FloorToInt(transform.localPosition.z));
        }
        else
        {
            transform.localPosition = new Vector3(-relativeBounds.center.x, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
