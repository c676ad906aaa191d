/*
 * A view that only declares itself not full-screen.
 */
using UnityEngine;

public class ModelPage : GameCore.View
{
    public override bool FullScreen
    {
        get { return false; }
    }
}
