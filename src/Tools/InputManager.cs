/*
 * Reads the left mouse button, which Unity also reports for the first touch: pressed this frame,
 * held, released this frame, and whether a finger or the button is down at all.
 */
using UnityEngine;

namespace Tools
{
    public class InputManager
    {
        public static bool IsLeftMouseButtonDown
        {
            get { return Input.GetMouseButtonDown(0); }
        }

        public static bool IsLeftMouseButtonKeep
        {
            get { return Input.GetMouseButton(0); }
        }

        public static bool IsLeftMouseButtonUp
        {
            get { return Input.GetMouseButtonUp(0); }
        }

        public static bool IsHasTouch()
        {
            return Input.touchCount > 0 || Input.GetMouseButton(0);
        }
    }
}
