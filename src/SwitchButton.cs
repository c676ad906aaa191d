/*
 * Two-state toggle that slides its bar knob between x = 52 (open) and x = -6 (closed) and writes
 * the state to Config.PublicRoom, so the toggle and that setting change together.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour
{

    public Transform bar;
    public bool open = false;
    public void SwitchState()
    {
        if (open)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void SetState(bool state)
    {
        if (state)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    void Open()
    {
        bar.localPosition = new Vector3(52, 0, 0);
        open = true;
        GameCore.Config.PublicRoom = true;
    }

    void Close()
    {
        bar.localPosition = new Vector3(-6, 0, 0);
        open = false;
        GameCore.Config.PublicRoom = false;
    }
}
