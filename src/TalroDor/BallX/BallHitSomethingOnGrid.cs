/*
 * Declares CheckHitGrid as an extension method on Model_Ball, in a static class that also holds
 * grid, ball and hit-list fields.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TalroDor.BallX
{
    public static class BallHitSomethingOnGrid
    {
        private static Model_Grid grid;
        private static Model_Ball ball;
        private static List<Model_CellCore> hitList; // 当前撞到哪些cell块

        public static void CheckHitGrid(this Model_Ball self)
        {
        }
    }
}
