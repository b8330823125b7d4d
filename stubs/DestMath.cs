// Stand-in for Dest.Math (a 2D/3D geometry library): the axis-aligned box and the circle, and the
// two overlap tests the game calls, computed for real.
using System;
using UnityEngine;

namespace Dest.Math
{
    /// <summary>Axis-aligned box from Min (lower left) to Max (upper right).</summary>
    public struct AAB2
    {
        public Vector2 Min;
        public Vector2 Max;

        /// <summary>The box spanned by two opposite corners, in any order.</summary>
        public static AAB2 CreateFromTwoPoints(Vector2 point0, Vector2 point1)
        {
            AAB2 box;
            box.Min = new Vector2(System.Math.Min(point0.x, point1.x), System.Math.Min(point0.y, point1.y));
            box.Max = new Vector2(System.Math.Max(point0.x, point1.x), System.Math.Max(point0.y, point1.y));
            return box;
        }
    }

    public struct Circle2
    {
        public Vector2 Center;
        public float Radius;

        public Circle2(Vector2 center, float radius)
        {
            Center = center;
            Radius = radius;
        }
    }

    public static class Intersection
    {
        /// <summary>True when the box and the circle overlap (touching counts).</summary>
        public static bool TestAAB2Circle2(ref AAB2 box, ref Circle2 circle)
        {
            float dx = circle.Center.x - System.Math.Clamp(circle.Center.x, box.Min.x, box.Max.x);
            float dy = circle.Center.y - System.Math.Clamp(circle.Center.y, box.Min.y, box.Max.y);
            return dx * dx + dy * dy <= circle.Radius * circle.Radius;
        }

        /// <summary>True when the two circles overlap (touching counts).</summary>
        public static bool TestCircle2Circle2(ref Circle2 circle0, ref Circle2 circle1)
        {
            float dx = circle1.Center.x - circle0.Center.x;
            float dy = circle1.Center.y - circle0.Center.y;
            float r = circle0.Radius + circle1.Radius;
            return dx * dx + dy * dy <= r * r;
        }
    }
}
