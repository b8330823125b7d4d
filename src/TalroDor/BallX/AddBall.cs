/*
 * A pulsing pickup: a ball entering its trigger fires OnCollision and then destroys it, while
 * reaching the floor only deactivates it.
 */
using System;
using UnityEngine;

namespace TalroDor.BallX
{
	public class AddBall : MonoBehaviour
	{
		[SerializeField] private Transform border;

		public Action<AddBall> OnCollision;

		private Vector3 startScale;
		private float count;

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.CompareTag(Constants.BALL_TAG))
			{
				if (OnCollision != null)
				{
					OnCollision(this);
				}

				Destroy(gameObject);
			}
			else if (other.CompareTag(Constants.FLOOR_TAG))
			{
				gameObject.SetActive(false);
			}
		}

		private void Start()
		{
			count = UnityEngine.Random.Range(0f, Mathf.PI);
			startScale = border.localScale;
		}

		private void Update()
		{
			count += Time.deltaTime;
			// Scale swings within ±10% of the start, one cycle every 2π/10 ≈ 0.63 s; the random
			// phase from Start keeps pickups out of step.
			border.localScale = startScale * (1f + 0.1f * Mathf.Sin(count * 10));
		}
	}
}
