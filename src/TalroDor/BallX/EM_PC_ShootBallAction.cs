/*
 * Moves the player sideways to where the first ball of a shot landed, and reports how far it
 * moved. The expected order per turn is InitData, StartShoot, BallLanded for each ball (only the
 * first counts), then MoveToLandLocation. The last call tweens the player and raises MoveDone when
 * the tween ends. Every method does nothing when the GameManager flag for player movement is off.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace TalroDor.BallX
{
	public class EM_PC_ShootBallAction
    {
		public UnityAction MoveDone;

        public EM_PC_ShootBallAction(Transform playerTrans)
        {
			_playerTrans = playerTrans;
			_playerRectTrans = _playerTrans as RectTransform;

			_scaleUI = Screen.width / 720f;
			_playerStartPosition = new Vector2 (_playerRectTrans.anchoredPosition.x, _playerRectTrans.anchoredPosition.y);
			_usePlayerMove = GameManager.GetInstance ().isUsePlayerMove;
        }

		/// <summary>
		/// Returns the end offset in anchored units. With _scaleUI 1.5 and an anchored move of 40,
		/// _playerEndOffX is 60 and this returns 40. When movement is off, both getters return 1
		/// rather than 0.
		/// </summary>
		public float playerOffsetXScale
		{
			get
			{
				if (!_usePlayerMove)
				{
					return 1f;
				}
				return _playerEndOffX / _scaleUI;
			}
		}

		public float playerOffsetX
		{
			get
			{
				if (!_usePlayerMove)
				{
					return 1f;
				}

				return _playerEndOffX;
			}
		}

		public void InitData () {
			if (!_usePlayerMove)
			{
				return;
			}
			_startShootBall = false;
			_moveToLand = true;
			_playerEndOffX = 0;
		}

		public void RestPlayerLocaiton () {
			if (!_usePlayerMove)
			{
				return;
			}
			_playerRectTrans.anchoredPosition = new Vector2 (_playerStartPosition.x, _playerStartPosition.y);
		}

		public void StartShoot () {
			if (!_usePlayerMove)
			{
				return;
			}
			_startShootBall = true;
			_landFirstBall = false;
		}

		public void BallLanded (Transform landBall) {
			if (!_usePlayerMove)
			{
				return;
			}

			if (!_startShootBall)
			{
				return;
			}

			if (_landFirstBall) {
				return;
			}
			_landFirstBall = true;
			_moveToLand = false;

			_landLocation = landBall.position.x;
		}

		public void MoveToLandLocation () {
			if (!_usePlayerMove)
			{
				return;
			}

			// _moveToLand is true after InitData and only cleared by the first landing, so the
			// tween runs at most once per landing.
			if (_moveToLand) {
				return;
			}
			_moveToLand = true;

			_playerTrans.DOMoveX (_landLocation, 1f).OnComplete (() => {

				// Offset from the starting anchored x, stored in screen-scaled units.
				_playerEndOffX = _playerRectTrans.anchoredPosition.x - _playerStartPosition.x;
				_playerEndOffX *= _scaleUI;

				if (MoveDone != null) {
					MoveDone ();
				}
			});
		}

		Transform _playerTrans;
		RectTransform _playerRectTrans;

		Vector2 _playerStartPosition;
		float _scaleUI;

		float _playerEndOffX;

		bool _usePlayerMove;
		bool _startShootBall;

		bool _landFirstBall;
		bool _moveToLand;
		float _landLocation;
	}
}
