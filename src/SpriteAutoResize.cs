/*
 * Resizes an NGUI sprite to fit the bounds of the Content transform, measured in the sprite's
 * parent space, and clamps width and height between the Min and Max fields. Resize can be called
 * directly, or it runs once when ResizeNow is set; Update clears the flag, and ExecuteInEditMode
 * makes this work in the editor too. How the size is worked out depends on the sprite's pivot, and
 * any other pivot leaves the sprite unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteAutoResize : MonoBehaviour {

    public UISprite Sprite;
    public Transform Content;
    public bool ResizeNow = false;

    public float MaxHeight = 1000;
    public float MaxWidth = 1000;

    public float MinHeight = 500;
    public float MinWidth = 500;

    public Vector3 Margin = Vector3.zero;

    public void Resize() {
        // Scale is reset so that width and height alone set the sprite's drawn size.
        Sprite.transform.localScale = Vector3.one;
        var _bounds = NGUIMath.CalculateRelativeWidgetBounds(Sprite.transform.parent, Content);

        switch (Sprite.pivot) {
            case UIWidget.Pivot.TopLeft:
                var _center = _bounds.center;
                var _offset = new Vector3(
                    Mathf.Abs(_center.x - (_bounds.size.x / 2)),
                    Mathf.Abs(_center.y + (_bounds.size.y / 2)),
                    0);
                // This sizes the sprite from the parent origin to the content's far corner; for
                // example, center (100,-50) and size (200,100) give offset (0,0) and size
                // (200,100).
                var _size = new Vector3(_center.x, -_center.y, _center.z) + (_bounds.size / 2) + _offset;

                Sprite.width = Mathf.FloorToInt(Mathf.Clamp(_size.x, MinWidth, MaxWidth));
                Sprite.height = Mathf.FloorToInt(Mathf.Clamp(_size.y, MinHeight, MaxHeight));
                break;
            case UIWidget.Pivot.TopRight:
                _center = _bounds.center;
                // This doubles the center's distance from the parent origin, with x and y negated
                // because the content sits left of and below the origin.
                _size = new Vector3(-_center.x * 2, -_center.y * 2 , _center.z * 2);

                Sprite.width = Mathf.FloorToInt(Mathf.Clamp(_size.x, MinWidth, MaxWidth));
                Sprite.height = Mathf.FloorToInt(Mathf.Clamp(_size.y, MinHeight, MaxHeight));
                break;
            case UIWidget.Pivot.Center:
                Sprite.transform.localPosition = _bounds.center;
                _size = _bounds.size;

                // Margin is applied only for a centered pivot.
                Sprite.width = Mathf.FloorToInt(Mathf.Clamp(_size.x + Margin.x, MinWidth, MaxWidth));
                Sprite.height = Mathf.FloorToInt(Mathf.Clamp(_size.y + Margin.y, MinHeight, MaxHeight));
                break;
        }
    }

	// Update is called once per frame
	void Update () {
        if (this.ResizeNow) {
            this.ResizeNow = false;
            this.Resize();
        }
	}
}
