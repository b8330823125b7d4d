/*
 * Provides 2D hit tests between axis-aligned rectangles, circles and points. RectCollider holds
 * inclusive min and max bounds and CircleCollider a centre and radius. The
 * circle-against-rectangle test lives in RectCollider, and CircleCollider forwards to it.
 */
using UnityEngine;

namespace TalroDor.BallX
{
    public class RectCollider
    {
        public float minX;
        public float minY;
        public float maxX;
        public float maxY;
        /// <summary>
        /// 检测点是否在矩形区域中
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool CheckHit(float x, float y)
        {
            return (x >= minX && x <= maxX && y >= minY && y <= maxY);
        }

        /// <summary>
        /// 检测与矩阵是否碰撞
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public bool CheckHit(RectCollider rect)
        {
            // The rectangles must overlap on both axes. Touching edges count as a hit because the
            // comparisons are inclusive.
            if (rect.maxX >= minX && rect.minX <= maxX && rect.maxY >= minY && rect.minY <= maxY)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检测与圆碰撞
        /// </summary>
        /// <param name="circle"></param>
        /// <returns></returns>
        public bool CheckHit(CircleCollider circle)
        {
            if (CheckHit(circle.x, circle.y))
            {
                return true;
            }
            // Growing the rectangle by r on every side gives the area where the centre must lie
            // for any contact; outside it the shapes cannot touch.
            RectCollider tempRect = new RectCollider();
            tempRect.minX = minX - circle.r;
            tempRect.minY = minY - circle.r;
            tempRect.maxX = maxX + circle.r;
            tempRect.maxY = maxY + circle.r;

            if (!tempRect.CheckHit(circle.x, circle.y))
            {
                return false;
            }

            //以下情况需判断离点最近的一个顶点是否在圆内（四种情况）
            if (AtLeftBottom(circle.x, circle.y))
            {
                return circle.CheckHit(minX, minY);
            }
            if (AtLeftTop(circle.x, circle.y))
            {
                return circle.CheckHit(minX, maxY);
            }
            if (AtRightBottom(circle.x, circle.y))
            {
                return circle.CheckHit(maxX, minY);
            }
            if (AtRightTop(circle.x, circle.y))
            {
                return circle.CheckHit(maxX, maxY);
            }

            // Reaching here means the centre lies beside an edge and within r of it, so the circle
            // crosses that edge.
            return true;

        }

        public bool AtLeftBottom(float x, float y)
        {
            return (x < minX && y < minY);
        }
        public bool AtLeftTop(float x, float y)
        {
            return (x < minX && y > maxY);
        }
        public bool AtRightBottom(float x, float y)
        {
            return (x > maxX && y < minY);
        }
        public bool AtRightTop(float x, float y)
        {
            return (x > maxX && y > maxY);
        }
    }

    public class CircleCollider
    {
        public float x;
        public float y;
        public float r;

        /// <summary>
        /// 圆形碰撞是否碰撞点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool CheckHit(float x, float y)
        {
            // Compares squared distances to avoid a square root. A point exactly on the circle
            // counts as a hit.
            float dis = (this.x - x) * (this.x - x) + (this.y - y) * (this.y - y);
            return dis <= r * r;
        }

        /// <summary>
        /// 与矩形碰撞检测
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public bool CheckHit(RectCollider rect)
        {
            return rect.CheckHit(this);
        }

        /// <summary>
        /// 与圆形碰撞检测
        /// </summary>
        /// <param name="circle"></param>
        /// <returns></returns>
        public bool CheckHit(CircleCollider circle)
        {
            float tmpX = this.x - circle.x;
            float tmpY = this.y - circle.y;

            float tmp = tmpX * tmpX + tmpY * tmpY;

            float tmpR = (r + circle.r) * (r + circle.r);


            // Uses strict less-than, so circles that only touch do not hit. For example, centres 5
            // apart with radii 2 and 3 give 25 < 25, which is false, unlike the inclusive point
            // test above.
            return (tmp < tmpR);
        }
    }
}
