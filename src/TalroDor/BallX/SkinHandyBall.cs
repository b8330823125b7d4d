/*
 * Keeps a static reference to the last awakened copy and tints its ball image with ColorManager's
 * ball colour, falling back to white when no ColorManager exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class SkinHandyBall : MonoBehaviour
    {
        public static SkinHandyBall instance;

        [SerializeField]
        Image _ball = null;

        private void Awake()
        {
            instance = this;
        }
        public void UpdateColor()
        {
            if (ColorManager.instance==null)
            {
                _ball.color = Color.white;
                return;
            }
            _ball.color = ColorManager.instance.ballColor;
        }
    }
}
