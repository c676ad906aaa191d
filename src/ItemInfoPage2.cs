/*
 * Sets PageName before base Awake, so listeners and argument lookups use ItemInfoPage2.
 */
using UnityEngine;
using GameCore;

public class ItemInfoPage2 : ItemInfoPage
{
    protected override void Awake()
    {
        PageName = "ItemInfoPage2";
        base.Awake();
    }
}
