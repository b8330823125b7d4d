/*
 * Holds a serialized Player; InitData keeps the grid and sets the player's scale to 0.45, speed to
 * 15 and spawn frequency to 0.1, then builds its trajectory dots.
 */
using UnityEngine;

namespace TalroDor.BallX
{
    public class Model_Player : MonoBehaviour
    {
        [SerializeField]
        Player player;
        Model_Grid _grid;
        public Player Player { get { return player; } }
        public void InitData(Model_Grid grid)
        {
            _grid = grid;
            player.transform.localScale = Vector3.one * 0.45f;
            player.Speed = 15;
            player.SpawnFrequency = 0.1f;
            player.SetUpTrajectoryDots();
        }
    }
}
