/*
 * Returns the ratio of the screen to a 960x640 reference, by height or by width depending on
 * Config.isBaseOnHeight; a screen 1280 pixels high gives 2 when based on height.
 */
using UnityEngine;
using GameCore;

public class UIdef
{
    public static float width = 960;
    public static float height = 640;

    private static float adjust_offset;

    public static float GetAdjustOffset()
    {
        if (Config.isBaseOnHeight)
        {
            adjust_offset = (float)Screen.height / height;
        }
        else
        {
            adjust_offset = (float)Screen.width / width;
        }
        return adjust_offset;
    }
}
