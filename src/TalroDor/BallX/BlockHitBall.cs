/*
 * Detects which grid cells a ball or a boss overlaps, using a per-column map of cells in the grid.
 * Callers pass a grid to either extension overload. Both overloads scan one column from its last
 * entry to its first. The ball overload filters by vertical distance, then runs a square or circle
 * test chosen by cell type. Sizes and screen scale are measured on first use and cached in static
 * fields that every later call shares.
 */
using UnityEngine;
using System.Collections.Generic;
using Dest.Math;

namespace TalroDor.BallX
{
    public static class BlockHitBall
    {
        /// <summary>
        /// These start at -1, meaning "not measured yet". Each is set on first use and then reused
        /// by every later call, so the first ball size passed in and the first coin or add-ball
        /// cell seen fix the radii for the rest of the run.
        /// </summary>
        public static float ballSize = -1;
        public static float blockSize = -1;
        public static float coinSize = -1;
        public static float addBallSize = -1;
        private static float screenScale = -1;

        /// <summary>
        /// Scratch state that each CheckHit call overwrites; both overloads share it.
        /// </summary>
        private static Model_Grid grid;
        private static Vector3 ballPosition;
        private static Model_CellCore cell;

        /// <summary>
        /// Looks only at the boss's column and compares anchored y positions. It returns the
        /// highest-index non-null cell whose y is within half a cellSizeY of the boss. It returns
        /// null when the column list is null or no cell is close enough.
        /// </summary>
        public static Model_CellCore CheckHit(this Model_Grid self, Model_Boss boss)
        {
            Vector2 bossPosition = ((RectTransform)boss.transform).anchoredPosition;
            grid = self;
            int column = boss.column;
            if (grid.mMap[column] == null)
            {
                return null;
            }

            Vector2 position;
            for (int i = grid.mMap[column].Count - 1; i >= 0 ; i--)
            {
                cell = grid.mMap[column][i];
                if (cell != null)
                {
                    position = ((RectTransform)cell.transform).anchoredPosition;
                    if (Mathf.Abs(position.y - bossPosition.y) < grid.cellSizeY * 0.5f)
                    {
                        return cell;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// 球的碰撞检测
        /// </summary>
        public static List<Model_CellCore> CheckHit(this Model_Grid self, Vector3 position, Vector2 size)
        {
            grid = self;
            int column = 0;
            List<Model_CellCore> hits = new List<Model_CellCore>();

            if (screenScale < 0)
            {
                // Ratio of screen width to a 720-pixel reference. For example, a width of 1080
                // gives 1.5, which scales UI sizes into screen units.
                screenScale = Screen.width / 720f;
            }

            if (ballSize < 0)
            {
                // Half the scaled width, used as the ball's radius in both hit tests.
                ballSize = size.x * screenScale * 0.5f;
            }
            
            ballPosition = position;

            // Maps x to a zero-based column. With cellSizeX 100, x = 250 gives floor 2, then +1
            // (200 < 250), then -1, so column 2. An x exactly on a boundary, such as 200, skips
            // the +1 and lands one column to the left (column 1).
            column = Mathf.FloorToInt(ballPosition.x / grid.cellSizeX);
            if (grid.cellSizeX * column < ballPosition.x)
            {
                column += 1;
            }

            column -= 1;

            if (column < 0)
            {
                column = 0;
            }
            
            // A column past the map or with no list yields an empty result.
            if (column >= grid.mMap.Length || grid.mMap[column] == null)
            {
                return hits;
            }

            bool isHit = false;
            for (int i = grid.mMap[column].Count - 1; i >= 0; i--)
            {
                cell = grid.mMap[column][i];
                isHit = false;
                if (cell != null)
                {				
                    //优化效率 先在Y上检测
                    if (cell.transform.position.y - grid.cellSizeY > ballPosition.y)
                    {
                        continue;
                    }
						
                    if (cell.transform.position.y + grid.cellSizeY < ballPosition.y)
                    {
                        continue;
                    }
                    switch (cell.type)
                    {
                        // Bricks and iron are tested as squares of side cellSizeX. Add-ball and
                        // coin cells are circles with radius half their scaled width.
                        case HitType.brick: 
                        case HitType.iron:
                            if (blockSize < 0)
                            {
                                blockSize = grid.cellSizeX;
                            }
                            isHit = HitTest.CheckHitRect(cell.transform.position, blockSize, ballPosition, ballSize);
                            break;
                        case HitType.addBall:
                            if (addBallSize < 0)
                            {
                                addBallSize = ((RectTransform)cell.transform).sizeDelta.x * screenScale * 0.5f;
                            }
                            isHit = HitTest.CheckHitCircle(cell.transform.position, addBallSize, ballPosition, ballSize);
                            break;
                        case HitType.coin:                        
                            if (coinSize < 0)
                            {
                                coinSize = ((RectTransform)cell.transform).sizeDelta.x * screenScale * 0.5f;
                            }
                            isHit = HitTest.CheckHitCircle(cell.transform.position, coinSize, ballPosition, ballSize);                        
                            break;
                        default:
                            break;
                    }

                    if (isHit)
                    {
                        hits.Add(cell);

                        // A brick hit ends the scan at once, so the list holds earlier non-brick
                        // hits plus that brick. Iron, coins and add-ball hits do not stop the
                        // loop.
                        if (cell.type == HitType.brick)
                        {
                            return hits;
                        }                    
                    }
                }
            }

            return hits;
        }

        private static bool CheckHitBrick(Vector3 rectPosition)
        {
            Circle2 ball = CreateCircle2(ballPosition, ballSize);
            AAB2 brick = CreateAAB2(rectPosition, blockSize);

            return Intersection.TestAAB2Circle2(ref brick, ref ball);
        }

        private static bool CheckHitCoin(Vector3 coinPosition)
        {
            Circle2 ball = CreateCircle2(ballPosition, ballSize);
            Circle2 coin = CreateCircle2(coinPosition, coinSize);

            return Intersection.TestCircle2Circle2(ref ball, ref coin);
        }

        private static bool CheckHitAddBall(Vector3 addBallPosition)
        {
            Circle2 ball = CreateCircle2(ballPosition, ballSize);
            Circle2 addballs = CreateCircle2(addBallPosition, addBallSize);

            return Intersection.TestCircle2Circle2(ref ball, ref addballs);
        }

        private static Circle2 CreateCircle2(Vector3 circle, float range)
        {
            return new Circle2(circle, range);
        }

        private static AAB2 CreateAAB2(Vector3 rect, float size)
        {
            Vector3 minCorner = new Vector3(rect.x - 0.5f * size, rect.y - 0.5f * size, 0);
            Vector3 maxCorner = new Vector3(rect.x + 0.5f * size, rect.y + 0.5f * size, 0);
            return AAB2.CreateFromTwoPoints(minCorner, maxCorner);
        }
    }
}
