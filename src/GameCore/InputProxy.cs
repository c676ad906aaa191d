using UnityEngine;

namespace GameCore
{
    /// <summary>
    /// Touch input for the scene controllers: touch i is read from pointer button i, and nothing
    /// reads as touched while BlockInput is set (cut scenes, skill animations).
    /// </summary>
    public static class InputProxy
    {
        public static bool BlockInput = false;
        public static int TouchIndex = 0;

        public static bool TouchDown(int touch)
        {
            return !BlockInput && Input.GetMouseButtonDown(touch);
        }

        public static bool Touch(int touch)
        {
            return !BlockInput && Input.GetMouseButton(touch);
        }

        public static bool TouchUp(int touch)
        {
            return !BlockInput && Input.GetMouseButtonUp(touch);
        }

        public static Vector3 TouchPosition(int touch)
        {
            return Input.mousePosition;
        }

        /// <summary>
        /// True when the pointer of the touch is over a UI widget, so the scene must not take it.
        /// </summary>
        public static bool IsUIRaycast(int touch)
        {
            return UICamera.Raycast(TouchPosition(touch));
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, int touch = 0)
        {
            hit = new RaycastHit();
            if (BlockInput || IsUIRaycast(touch))
            {
                return false;
            }
            return Physics.Raycast(ray, out hit);
        }
    }
}
