/*
 * The shooter of the older physics Ball, set up by Model_Player (which no layout holds): the speed
 * its balls fly at, the seconds between two balls of one shot, and whether its aiming dots are set up.
 */
using UnityEngine;

namespace TalroDor.BallX
{
    public class Player : MonoBehaviour
    {
        public float Speed { get; set; }
        public float SpawnFrequency { get; set; }

        /// <summary>True once SetUpTrajectoryDots has run.</summary>
        public bool TrajectoryDotsSetUp { get; private set; }

        public void SetUpTrajectoryDots()
        {
            TrajectoryDotsSetUp = true;
        }
    }
}
