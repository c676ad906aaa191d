/*
 * On every enable, sizes this object's UISprite, or a UITexture when no sprite exists, to the view
 * size plus an offset. Only dimensions whose flag is set change; the other keeps its current
 * value.
 */
using UnityEngine;


public class UIAutoSizer:MonoBehaviour 
{
    public bool width = true;
    public bool height = false;
    public float width_offset = 0;
    public float height_offset = 0;

    void OnEnable()
    {
        UISprite uisp = GetComponent<UISprite>();
        if (uisp != null)
        {
            float _w = uisp.width;
            float _h = uisp.height;
            // Only the sprite is sized when present; a texture on the same object is ignored.
            if (width)
            {
                _w = GameCore.Config.ViewSize.x + width_offset;
            }
            if (height)
            {
                _h = GameCore.Config.ViewSize.y + height_offset;
            }
            // Cast truncates: a view width 1280.6 with offset -20 becomes 1260.
            uisp.width = (int)(_w);
            uisp.height = (int)(_h);
        }
        else
        {
            UITexture uitx = GetComponent<UITexture>();
            if (uitx != null)
            {
                float _w = uitx.width;
                float _h = uitx.height;
                if (width)
                {
                    _w = GameCore.Config.ViewSize.x + width_offset;
                }
                if (height)
                {
                    _h = GameCore.Config.ViewSize.y + height_offset;
                }
                uitx.width = (int)(_w);
                uitx.height = (int)(_h);
            }
        }
    }
}
