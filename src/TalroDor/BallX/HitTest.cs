/*
 * Builds temporary colliders from Unity positions for one-off hit tests and adds a
 * point-in-triangle check. The rectangle and circle tests use only the x and y of each Vector3.
 */
using UnityEngine;

namespace TalroDor.BallX
{
    public class HitTest
    {
        public HitTest()
        {
        }

        /// <summary>
        /// The square is centred on rectPosition with side rectSize; for example, position (1,1)
        /// and size 2 give bounds 0 to 2 on both axes.
        /// </summary>
        public static bool CheckHitRect(Vector3 rectPosition, float rectSize, Vector3 circlePostion, float circleRange)
        {
            RectCollider rectCollider = new RectCollider();
            rectCollider.minX = rectPosition.x - 0.5f * rectSize;
            rectCollider.minY = rectPosition.y - 0.5f * rectSize;
            rectCollider.maxX = rectPosition.x + 0.5f * rectSize;
            rectCollider.maxY = rectPosition.y + 0.5f * rectSize;

            CircleCollider circleCollider = new CircleCollider();
            circleCollider.x = circlePostion.x;
            circleCollider.y = circlePostion.y;
            circleCollider.r = circleRange;
            bool hitTest = rectCollider.CheckHit(circleCollider);
            rectCollider = null;
            circleCollider = null;
            return hitTest;
        }

        /// <summary>
        /// The result is the same whichever ball is passed first, because the circle test is
        /// symmetric.
        /// </summary>
        public static bool CheckHitCircle(Vector3 hittedBallPosition, float hittedBallRange, Vector3 hitBallPosition, float hitBallRage)
        {
            CircleCollider hittedCircleCollider = new CircleCollider();
            hittedCircleCollider.x = hittedBallPosition.x;
            hittedCircleCollider.y = hittedBallPosition.y;
            hittedCircleCollider.r = hittedBallRange;

            CircleCollider hitCircleCollider = new CircleCollider();
            hitCircleCollider.x = hitBallPosition.x;
            hitCircleCollider.y = hitBallPosition.y;
            hitCircleCollider.r = hitBallRage;

            bool hitTest = hittedCircleCollider.CheckHit(hitCircleCollider);
            hittedCircleCollider = null;
            hitCircleCollider = null;
            return hitTest;
        }

        // 判断一个点是否在三角形内部
        public static bool CheckPointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 v0 = c - a;
            Vector3 v1 = b - a;
            Vector3 v2 = p - a;
            // Barycentric test: f_a and f_b are the weights of c and b scaled by f_d. The point is
            // inside, edges included, when both are non-negative and their sum is at most f_d,
            // which avoids a division. Example: a (0,0), b (0,1), c (1,0) and p (0.25,0.25) give
            // f_a = f_b = 0.25 and f_d = 1, so p is inside.
            float f_a = Vector3.Dot(v2, v0) * Vector3.Dot(v1, v1) - Vector3.Dot(v2, v1) * Vector3.Dot(v0, v1);
            float f_b = Vector3.Dot(v2, v1) * Vector3.Dot(v0, v0) - Vector3.Dot(v2, v0) * Vector3.Dot(v1, v0);
            // f_d is |v0|²|v1|² minus (v0·v1)². In exact arithmetic it is never negative, and it
            // is zero when a, b and c are collinear.
            float f_d = Vector3.Dot(v0, v0) * Vector3.Dot(v1, v1) - Vector3.Dot(v0, v1) * Vector3.Dot(v0, v1);
            if (f_d < 0)
            {
                Debug.LogError("erro f_d<0");
            }
            if (f_a >= 0 && f_b >= 0 && f_a + f_b - f_d <= 0)
                return true;
            else
                return false;
        }
    }
}
