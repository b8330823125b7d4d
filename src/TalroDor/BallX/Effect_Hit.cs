/*
 * Plays a hit splash in the current ball's color. ShowEffect resets the object through Init and
 * grows the item container. JellyEffect then makes the body dynamic, pushes it sideways, shrinks
 * and fades it, and deactivates the object. The fades and waits use SetUpdate(true) or real time,
 * so they run at normal speed even when the time scale changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class Effect_Hit : MonoBehaviour
    {
        #region Properties

        [SerializeField]
        private Transform _ring;

        [SerializeField]
        private Transform _itemContainer;

        [SerializeField]
        private Image[] _ballList;

        private Rigidbody2D _body;

        private float _randomScale;

        private float _scaleSize;
        #endregion

        #region Methods

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Returns the effect to its starting state: a static body and a ring and container at zero
        /// scale. It draws a fresh _randomScale between 0.2 and 0.5, which sets the grow time. It
        /// also draws a fresh _scaleSize between 0.5 and 2, applied to the whole object and later
        /// used for the fade time.
        /// </summary>
        private void Init()
        {
            if (_body == null)
            {
                _body = GetComponent<Rigidbody2D>();
            }
            _body.bodyType = RigidbodyType2D.Static;
            _ring.localScale = Vector3.zero;
            _itemContainer.localScale = Vector3.zero;
            _randomScale = UnityEngine.Random.Range(0.2f, 0.5f);
            _scaleSize = UnityEngine.Random.Range(0.5f, 2f);
            transform.localScale = new Vector3(_scaleSize, _scaleSize, 1);
            ChangeAlpha(1);
        }

        private void ChangeAlpha(float alpha)
        {
            // ballType is a zero-based index into _ballList. A tryClothID of 1 or more overrides
            // the current ball type: currentBallType 3 gives index 2, but tryClothID 5 gives index
            // 4. If the index is out of range, every ball image is hidden.
            var ballType = (int)Utils.currentBallType - 1;
            if ((int)Utils.tryClothID - 1 >= 0)
            {
                ballType = (int)Utils.tryClothID - 1;
            }
            var ballColor = new Color(ColorManager.instance.ballColor.r,
                                            ColorManager.instance.ballColor.g,
                                            ColorManager.instance.ballColor.b,
                                            alpha);
            _ring.GetComponent<Image>().color = ballColor;
            for (var i = 0; i < _ballList.Length; ++i)
            {
                if (ballType == i)
                {
                    _ballList[i].color = ballColor;
                    _ballList[i].gameObject.SetActive(true);
                }
                else
                {
                    _ballList[i].gameObject.SetActive(false);
                }
            }
        }

        public void ShowEffect()
        {
            Init();
            // With _randomScale 0.3, the container grows in 0.06 s before the jelly phase starts.
            var time = 0.2f * _randomScale;
            _itemContainer.DOScale(Vector3.one, time).OnComplete(() =>
            {
                StartCoroutine(JellyEffect());
            }).SetUpdate(true);
        }

        IEnumerator RotateRount()
        {
            var time = 0.2f * _randomScale;
            _itemContainer.DORotate(new Vector3(0, 0, -30), time).SetUpdate(true);
            yield return new WaitForSecondsRealtime(time);
            _itemContainer.DORotate(new Vector3(0, 0, 0), time).SetUpdate(true);
            yield return new WaitForSecondsRealtime(time);
            _itemContainer.DORotate(new Vector3(0, 0, -30), time).SetUpdate(true);
            yield return new WaitForSecondsRealtime(time);
            _itemContainer.DORotate(new Vector3(0, 0, 0), time).SetUpdate(true);
        }

        IEnumerator JellyEffect()
        {
            // Random.Range(0, 2) on ints returns 0 or 1, so 0 pushes right with 9e7 and 1 pushes
            // left. The body must be dynamic first for the force to move it.
            _body.bodyType = RigidbodyType2D.Dynamic;
            _body.AddForce(new Vector3(UnityEngine.Random.Range(0, 2) <= 0 ? 9 * 10000000 : -9 * 10000000, 0, 0));
            // With _scaleSize 1.5, the shrink and fades last 6 s. The object is then deactivated
            // until the next ShowEffect.
            var time = _scaleSize * 4;
            transform.DOScale(0.5f, time);
            _ring.GetComponent<Image>().DOFade(0, time).SetEase(Ease.OutCubic).SetUpdate(true);
            for (var i = 0; i < _ballList.Length; ++i)
            {
                _ballList[i].DOFade(0.3f, time).SetEase(Ease.OutCubic).SetUpdate(true);
            }
            yield return new WaitForSecondsRealtime(time);
            gameObject.SetActive(false);
        }

        #endregion
    }
}
