/*
 * Notification badge that shows a number or "!" for a target page. It listens for the "TAG_" +
 * TargetPage event, which delivers the text to show. On enable or refresh it finds a class named
 * TargetPage by reflection and calls its public static ShowNotification method, whose output
 * reaches Show through that event or another route.
 */
using System;
using System.Reflection;
using UnityEngine;

public class TipNumer : Node {
    public UILabel num_label;
    public UISprite back_sprite;

    public string TargetPage;
    public bool autoStyle = true;
    public bool autoTrigger = true;

    void Awake()
    {
        if (autoStyle)
        {
            // Default badge style: grey outline and font size 20.
            num_label.effectStyle = UILabel.Effect.Outline;
            num_label.effectColor = Color.grey;
            num_label.effectStyle = UILabel.Effect.Outline;
            num_label.fontSize = 20;
        }

        if (!string.IsNullOrEmpty(TargetPage))
        {
            // Pages set in the inspector subscribe here; pages set later go through AddListener.
            GameCore.EventManager.Instance.AddListener<string>("TAG_" + TargetPage, Show);
        }
    }

    public void AddListener(string targetPage)
    {
        // Setting the same page again does nothing, so the listener is never added twice for one
        // page.
        if (string.IsNullOrEmpty(targetPage) || TargetPage.Equals(targetPage)) return;
        RemoveListener();
        TargetPage = targetPage;
        GameCore.EventManager.Instance.AddListener<string>("TAG_" + TargetPage, Show);
        Refresh();
    }

    public void RemoveListener()
    {
        if (string.IsNullOrEmpty(TargetPage)) return;
        GameCore.EventManager.Instance.RemoveListener<string>("TAG_" + TargetPage, Show);
        TargetPage = string.Empty;
    }

    public void OnEnable()
    {
        if (!autoTrigger) return; 
        Refresh();
    }

    public void Refresh()
    {
        if (string.IsNullOrEmpty(TargetPage)) return;

        var assembly = Assembly.GetExecutingAssembly();
        // The type name must match TargetPage exactly, and only types in this assembly are found.
        var type = assembly.GetType(TargetPage);
        if (type != null)
        {
            var method = type.GetMethod("ShowNotification"
                                        , BindingFlags.Public | BindingFlags.Static);
            if (method != null)
            {
                // ShowNotification is called with no arguments.
                method.Invoke(null, new string[0]);
            }
        }
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    public void Show(string notification)
    {
        if (num_label == null) return;

        // Empty text or "0" hides both the number and its background.
        if (string.IsNullOrEmpty(notification) || notification.Equals("0"))
        {
            num_label.enabled = back_sprite.enabled = false;
        }
        else
        {
            num_label.text = notification;
            num_label.enabled = back_sprite.enabled = true;
        }
    }

    public void Show(int _num)
    {
        // Any positive count shows "!" instead of the number; zero or less hides the badge.
        Show(_num > 0 ? "!" : string.Empty);
    }
}
