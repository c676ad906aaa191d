/*
 * Scales its object so that content laid out for the base screen (Config.mBaseWidth x
 * mBaseHeight) fills the current view: the larger of the two ratios wins, so nothing is left
 * uncovered.
 */
using UnityEngine;
using GameCore;

public class ScaleFit : MonoBehaviour
{
    public void Refresh()
    {
        Vector2 view = Config.ViewSize;
        if (view == Vector2.zero)
        {
            return;
        }
        float scale = Mathf.Max(view.x / Config.mBaseWidth, view.y / Config.mBaseHeight);
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
