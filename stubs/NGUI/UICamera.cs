// Stand-in for NGUI's UICamera: the camera whose touches become the UI's events. The engine has
// no screen here, so the host sends the events itself:
//     UICamera.Notify(go, "OnPress", true); UICamera.Notify(go, "OnPress", false);
//     UICamera.Notify(go, "OnClick", null);
// Notify sends the message to the behaviours of an active object: UIButton, UIToggle,
// UIEventListener, UIEventTrigger and the program's own scripts.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // Whether a widget lies under the screen point. Nothing is drawn on a screen here, so the
    // host's touches go to objects through Notify and no point hits a widget.
    public static bool Raycast(Vector3 inPos)
    {
        return false;
    }
}
