using System;

namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    /// <summary>
    /// Geometric predicates of the quad-edge triangulation.
    /// </summary>
    public static class Helper
    {
        private static readonly Random randomGenerator = new Random(0);

        /// <summary>
        /// Twice the signed area of triangle a-b-c; positive when a, b, c run counter-clockwise.
        /// </summary>
        public static float triArea(Vec2 a, Vec2 b, Vec2 c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        /// <summary>
        /// True when d lies inside the circle through a, b and c (taken counter-clockwise), by more
        /// than the float tolerance.
        /// </summary>
        public static bool inCircle(Vec2 a, Vec2 b, Vec2 c, Vec2 d)
        {
            double aa = (double)a.X * a.X + (double)a.Y * a.Y;
            double bb = (double)b.X * b.X + (double)b.Y * b.Y;
            double cc = (double)c.X * c.X + (double)c.Y * c.Y;
            double dd = (double)d.X * d.X + (double)d.Y * d.Y;
            double det = aa * triArea(b, c, d)
                - bb * triArea(a, c, d)
                + cc * triArea(a, b, d)
                - dd * triArea(a, b, c);
            return det > Constants.EPS;
        }

        public static bool leftOf(Vec2 x, Edge e)
        {
            return ccw(x, e.V1(), e.V2());
        }

        public static bool rightOf(Vec2 x, Edge e)
        {
            return ccw(x, e.V2(), e.V1());
        }

        /// <summary>
        /// A non-negative pseudo-random number; the point location uses its lowest bit to break
        /// ties. The generator is seeded, so a run can be repeated.
        /// </summary>
        public static int random()
        {
            lock (randomGenerator)
            {
                return randomGenerator.Next();
            }
        }

        private static bool ccw(Vec2 a, Vec2 b, Vec2 c)
        {
            return triArea(a, b, c) > 0;
        }
    }
}
