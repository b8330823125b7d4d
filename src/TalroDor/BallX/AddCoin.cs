/*
 * A coin pickup that fires OnCollision with itself and then destroys itself when a ball enters its
 * trigger.
 */
using System;
using UnityEngine;

namespace TalroDor.BallX
{
	public class AddCoin : MonoBehaviour
	{
		public Action<AddCoin> OnCollision;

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
		}
	}
}
