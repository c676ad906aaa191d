/*
 * Shows one line of VIP benefit text, with alternating row backgrounds.
 */
using UnityEngine;

public class VipInfoItem : MonoBehaviour 
{
    public UILabel tip;
    public UISprite bg;

    GameObject go;
    public GameObject Go
    {
        get
        {
            if (go == null)
            {
                go = gameObject;
            }
            return go;
        }
    }

    public void SetInfo(string info, int index)
    {
        // The background shows only on even indices, so rows 0, 2, 4 and so on are shaded and the
        // odd rows are not.
        bg.enabled = !(index % 2 == 1);
        tip.text = info;
    }
}
