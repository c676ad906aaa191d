/*
 * Displays text in a scrolling panel. ShowLogControl opens the "LogControl" view and, in its
 * callback, passes the text to SetInfo. SetInfo refreshes the view, sets the label, rewinds the
 * scroll and resizes the label's collider. OnClose hides the view.
 */
using UnityEngine;
using GameCore;

public class LogControl : View
{
    [UIComponent("DescriptionLabel")]
    private UILabel mDescriptionLabel;
    [UIComponent("DescriptionScollView")]
    private UIScrollView mDescriptionScrollView;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public void SetInfo(string msg)
    {
        RefreshView();
        mDescriptionLabel.text = msg;
        mDescriptionScrollView.ResetPosition();
        mDescriptionLabel.ResizeCollider();
    }

    public static void ShowLogControl(string detail)
    {
        UIHandler.Instance.ShowControl("LogControl", 2202, go => {
            go.GetComponent<LogControl>().SetInfo(detail);
        });
    }
    public void OnClose()
    {
        UIHandler.Instance.HideControl("LogControl");
    }
}
