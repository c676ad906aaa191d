/*
 * Holds a locker sprite and a catenas sprite list assigned from outside.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;

public class LockUnit : MonoBehaviour
{
    public UISprite locker;
    public List<UISprite> catenas;

    public void Open()
    {
    }
}
