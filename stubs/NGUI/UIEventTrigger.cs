// Stand-in for NGUI's UIEventTrigger: runs delegate lists when its object is clicked or pressed
// (see UICamera.Notify).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();

    void OnClick() { EventDelegate.Execute(onClick); }
    void OnPress(bool pressed) { if (pressed) EventDelegate.Execute(onPress); }
}
