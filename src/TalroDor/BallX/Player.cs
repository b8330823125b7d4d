/*
 * The shooter of the older physics Ball, set up by Model_Player: the speed its balls fly at, the
 * seconds between two balls of one shot, and the dots of its aiming line. SetUpTrajectoryDots
 * makes the dots once, as hidden copies of one dot spaced up from the player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalroDor.BallX
{
    public class Player : MonoBehaviour
    {
        [SerializeField] private Transform trajectoryDot = null;
        [SerializeField] private int trajectoryDotCount = 10;
        [SerializeField] private float trajectoryDotSpacing = 30;

        private readonly List<Transform> _trajectoryDots = new List<Transform>();

        public float Speed { get; set; }
        public float SpawnFrequency { get; set; }

        public void SetUpTrajectoryDots()
        {
            if (trajectoryDot == null || _trajectoryDots.Count > 0)
            {
                return;
            }
            for (int i = 0; i < trajectoryDotCount; i++)
            {
                Transform dot = Instantiate(trajectoryDot, transform);
                dot.localPosition = new Vector3(0, trajectoryDotSpacing * (i + 1), 0);
                dot.gameObject.SetActive(false);
                _trajectoryDots.Add(dot);
            }
        }
    }
}
