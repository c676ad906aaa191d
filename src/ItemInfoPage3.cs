/*
 * Sets PageName before base Awake, so listeners and argument lookups use ItemInfoPage3.
 */
using UnityEngine;

public class ItemInfoPage3 : ItemInfoPage {

    protected override void Awake()
    {
        PageName = "ItemInfoPage3";
        base.Awake();
    }
}
