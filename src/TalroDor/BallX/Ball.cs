/*
 * Moves a ball each physics step along Direction at Speed, then raycasts ahead to detect what it
 * is about to touch. Blocks get a hit, a sound and a bounce; walls get a sound and a bounce;
 * pickables and the floor get no bounce. Floor contact is reported separately through the HitFloor
 * trigger callback.
 */
using System;
using UnityEngine;

namespace TalroDor.BallX
{
    public class Ball : MonoBehaviour
    {
        [SerializeField] private AudioClip hitBrick;
        [SerializeField] private AudioClip hitPickable;

		public Action<Ball> HitFloor;

		public float Speed { get; set; }
        public Vector3 Direction { get; set; }

        private Model_Grid grid;

        private float ballSize = -1;
        private float timer;
		private float timeToConsiderBeingStuck = 10;
        private Vector3 baseOffsetDirection = Vector3.down * 0.1f;

        private void FixedUpdate()
        {
            // Nothing moves until Model_Grid.instance exists.
            if (grid == null) 
            {
                grid = Model_Grid.instance;
            }

            if (grid == null) 
            {
                return;
            }

            if (ballSize < 0)
            {
                ballSize = (this.transform as RectTransform).sizeDelta.x;
            }

            transform.position = transform.position + Direction * Time.deltaTime * Speed;

            timer = timer + Time.deltaTime;
			// The ray reaches 1.2 times this step's travel, e.g. Speed 10 at 0.02 s gives 0.2
			// moved and 0.24 checked; layer 8 is excluded by the mask.
			RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, Direction, Speed * Time.deltaTime * 1.2f, ~(1 << 8));

            if (!hitInfo)
            {
                return;
            }

            if (hitInfo.collider.CompareTag(Constants.HITABLE_TAG))
            {
				LogicGame.GetInstance().AddScore(-1);
				SoundManager.GetInstance().PlayLimit(Resources.Load<AudioClip>("ballXSounds/HitBox"));
				Cell cell = hitInfo.collider.GetComponent<Cell>();
                cell.BallHit(this);

                timer = 0;
            }

            if (hitInfo.collider.CompareTag(Constants.FLOOR_TAG))
            {
                return;
            }

            if (hitInfo.collider.CompareTag(Constants.WALL_TAG))
            {
				SoundManager.GetInstance().PlayLimit(Resources.Load<AudioClip>("ballXSounds/HitBox"));
            }

            // Pickables reset the stuck timer but never reflect the ball, so it keeps flying
            // through them.
            if (hitInfo.collider.CompareTag(Constants.PICKABLE_TAG))
            {
	            SoundManager.GetInstance().Play(Resources.Load<AudioClip>("ballXSounds/hitCoin"));
                timer = 0;
                return;
            }

            Vector3 disalignmentDirection = Vector3.zero;
            // If no block or pickable was touched for 10 seconds, this bounce gets a small
            // downward nudge to break a repeating path.
            if (timer >= timeToConsiderBeingStuck)
            {
                timer = 0;
                disalignmentDirection = baseOffsetDirection;
            }

            Direction = Vector3.Reflect(Direction, hitInfo.normal) + disalignmentDirection;
        }

        private void OnEnable()
        {
            timer = 0;
        }

        private void OnDisable()
        {
            timer = 0;
        }

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.CompareTag(Constants.FLOOR_TAG))
			{
				if (HitFloor != null)
				{
					HitFloor(this);
				}
			}
		}
    }
}
