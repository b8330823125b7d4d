/*
 * Sizes an orthographic camera to the screen: half the screen height over 100, so one world unit
 * spans 100 pixels.
 */
using UnityEngine;

namespace Tools
{
	public class ScreenFix : MonoBehaviour
	{
		[HideInInspector]
		public Camera mCamera;
		void Awake ()
		{
			GL.Clear (false, true, Color.black);
			mCamera = GetComponent<Camera> ();
			if (mCamera == null) {
				mCamera = gameObject.AddComponent<Camera> ();
				mCamera.orthographic = true;
			}
			SetCameraFit ();
		}
		
		void SetCameraFit ()
		{
			// For example, a 1080-pixel-high screen gives a size of 5.4.
			float size = Screen.height * 0.5f * 0.01f;
			mCamera.orthographicSize = size;
		}
	}
}
