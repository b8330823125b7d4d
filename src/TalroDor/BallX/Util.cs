/*
 * The size of the UI canvas in design units. The canvas is scaled to the reference width (720),
 * so its height follows the screen's shape: height = Screen.height * width / Screen.width.
 * GameManager passes the UI CanvasScaler once at start; the size is worked out from it and kept,
 * and later calls without a scaler get the kept size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class Util
    {
        private static readonly float DesignWidth = 720;

        private static bool _hasSize = false;
        private static Vector2 _screenSize;

        public static Vector2 GetScreenSize(CanvasScaler scaler = null)
        {
            if (_hasSize)
            {
                return _screenSize;
            }

            float width = DesignWidth;
            if (scaler != null)
            {
                width = scaler.referenceResolution.x;
            }
            Vector2 size = new Vector2(width, Screen.height * width / Screen.width);

            // Only a size taken from the real scaler is kept; before it arrives the design width
            // stands in.
            if (scaler != null)
            {
                _screenSize = size;
                _hasSize = true;
            }
            return size;
        }
    }
}
