// Stand-in for NGUI's UIRoot: the top of the UI, whose height in UI pixels is fixed.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    // Sends the message to every active object under every root.
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in list.ToArray())
            if (root != null) root.BroadcastMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
    }
}
