/*
 * The size of the UI canvas in design units. The canvas is scaled to the reference width, so its
 * height follows the screen's shape: height = Screen.height * width / Screen.width. The width is
 * 720 until GameManager passes the UI CanvasScaler once at start; its reference width is then kept
 * for the later calls without a scaler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class Util
    {
        private static float _width = 720;

        public static Vector2 GetScreenSize(CanvasScaler scaler = null)
        {
            if (scaler != null)
            {
                _width = scaler.referenceResolution.x;
            }
            return new Vector2(_width, Screen.height * _width / Screen.width);
        }
    }
}
