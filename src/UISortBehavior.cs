/*
 * Keeps an effect drawn in front of a given widget of the interface; with no renderer here it
 * only holds the widget it follows.
 */
using UnityEngine;

public class UISortBehavior : MonoBehaviour
{
    public UIWidget widgetInFrontOfMe;
}
