/*
 * Handles how a ball looks: extra balls are drawn at 0.3 alpha, a dropped ball grows to double
 * size and fades out before its object is deactivated, and enabling resets scale and colour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TalroDor.BallX
{
	public class Model_BallController : MonoBehaviour {
		private float _scale;
		private Model_Ball _ballLogic;
		private CircleCollider2D _ballCollider;
		private Rigidbody2D _rigidbody;
		private bool _isGravityMode;
		[SerializeField]
		private Image _image;
		void Start()
		{
			_scale = Screen.height / 1280f * 2f;
		}

		public void ExtraBall()
		{
			Color newColor = Color.white;
			newColor.a = 0.3f;
			_image.color = newColor;
		}
		public void ChangeToRigibodyMode(Vector3 direction)
		{
			transform.DOScale(2, 0.5f).SetEase(Ease.OutBack);
			Color newColor = _image.color;
			newColor.a = 0.5f;
			_image.color = newColor;
			_image.DOFade(0,0.5f).OnComplete(()=>
				{
					// Deactivation runs Model_Ball's OnDisable reset, and a later enable restores
					// the look.
					gameObject.SetActive(false);					
				});
		}

		void OnEnable()
		{
			if(_image != null)
			{
				transform.localScale = Vector3.one;
				_image.color = ColorManager.instance.ballColor;
			}
		}

		private void InitData()
		{
			
		}
	}
}
