/*
 * Animates a throwing arm, its ball and a ripple ring with DOTween, on time independent of
 * Time.timeScale. Init puts everything in its rest pose, and ShowHandBall pops the ball in and
 * marks it ready. ShootBall pops the ball again, then swings the arm and raises WaveArmEnded
 * before resetting. ShowRing expands and fades the ring, then raises RingEnded before resetting
 * it. Listeners subscribe by assigning the two public actions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class EM_PC_Effect
    {
        public UnityAction WaveArmEnded;
        public UnityAction RingEnded;

        private RectTransform _arm;
        private RectTransform _ball;
        private bool _isReady;
        private Image _effectRing;

        /// <summary>
        /// The arm rests rotated 86 degrees around Z and swings to zero when throwing.
        /// </summary>
        private Vector3 _startRotation = new Vector3(0, 0, 86);
        private Vector3 _endRotation = Vector3.zero;
        private float _actionTime = 0.2f; // 动作时间

        public EM_PC_Effect(RectTransform arm, RectTransform ball, Image effectRing)
        {
            _arm = arm;
            _ball = ball;
            _effectRing = effectRing;
        }

        public void Init()
        {
            ResetRing();
            ResetArm();
            _isReady = false;
        }

        public void ShowHandBall()
        {
            _ball.gameObject.SetActive(true);

            // Takes twice the action time, 0.4 s; _isReady turns true only when it completes.
            _ball.DOScale(Vector3.one, _actionTime * 2f).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                _isReady = true;
            }).SetUpdate(true);
        }

        // 重置手臂
        private void ResetArm()
        {
            _ball.localScale = Vector3.zero;
            _arm.rotation = Quaternion.Euler(_startRotation);
        }

        // 甩手
        private void WaveHand()
        {
            _arm.DORotate(_endRotation, _actionTime * 0.5f, RotateMode.Fast).OnComplete(() =>
            {
                if (WaveArmEnded != null)
                {
                    WaveArmEnded();
                }
                // Resetting after the event hides the ball at scale 0 and returns the arm to 86
                // degrees for the next throw.
                ResetArm();// 重置
            }).SetUpdate(true);
        }

        // 出球并甩手
        public float ShootBall()
        {
            _ball.localScale = Vector3.zero;
            _ball.gameObject.SetActive(true);
            if (_isReady)
            {
                _isReady = false;
            }

            // The pop takes 0.2 s and the swing 0.1 s, so WaveArmEnded fires about 0.3 s after the
            // call; the return value is always 0.
            _ball.DOScale(Vector3.one, _actionTime).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                WaveHand();
            }).SetUpdate(true);
            return 0;
        }

        // 重置波纹
        private void ResetRing()
        {
            Color color = Color.white;
            color.a = 0f;
            _effectRing.color = color;
            _effectRing.transform.localScale = Vector3.zero;
        }

        /// Effect 波纹
        public void ShowRing()
        {
            float time = 0.5f;
            Color color = Color.white;
            _effectRing.color = color;
            _effectRing.transform.localScale = Vector3.zero;

            // Over 0.5 s the ring rises to anchored Y 40, grows from 0 to 2.5 times its size and
            // fades from opaque white to transparent; RingEnded fires when the fade completes.
            _effectRing.rectTransform.DOAnchorPosY(40, time).SetEase(Ease.OutCubic).SetUpdate(true);
            _effectRing.transform.DOScale(2.5f, time).SetEase(Ease.OutCubic).SetUpdate(true);
            _effectRing.DOFade(0, time).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                if (RingEnded != null)
                {
                    RingEnded();
                }
                ResetRing(); // 重置
            }).SetUpdate(true);
        }
    }
}
