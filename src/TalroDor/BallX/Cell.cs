/*
 * The hit target of the older physics Ball: a Ball that raycasts into this object's collider
 * calls BallHit, and the hit goes on to the grid cell (Model_CellCore) on the same object, which
 * takes a life off, or collects the pickup.
 */
using UnityEngine;

namespace TalroDor.BallX
{
    public class Cell : MonoBehaviour
    {
        public void BallHit(Ball ball)
        {
            Model_CellCore core = GetComponent<Model_CellCore>();
            if (core != null)
            {
                core.IsHittedCanRemove();
            }
        }
    }
}
