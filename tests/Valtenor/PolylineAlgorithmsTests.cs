using System.Collections.Generic;
using System.Linq;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.HitTesting;
using Valtenor.Geometry.Algorithms.Polylines.Offsetting;
using Valtenor.Geometry.Algorithms.Polylines.Simplification;
using Valtenor.Geometry.Algorithms.SweepLine;
using Xunit;

namespace Tests.Valtenor
{
    public class PolylineAlgorithmsTests
    {
        private static PointF2List Points(params float[] coords)
        {
            var list = new PointF2List(coords.Length / 2);
            for (int i = 0; i < coords.Length; i += 2)
                list.AddPoint(coords[i], coords[i + 1]);
            return list;
        }

        private static void AssertPoints(IPointF2List actual, params float[] expectedCoords)
        {
            Assert.Equal(expectedCoords.Length / 2, actual.PointsCount);
            for (int i = 0; i < actual.PointsCount; i++)
            {
                Assert.Equal(expectedCoords[2 * i], actual.GetX(i), 3);
                Assert.Equal(expectedCoords[2 * i + 1], actual.GetY(i), 3);
            }
        }

        [Fact]
        public void OffsettingMovesAnOpenLineToItsLeftAndGrowsAClosedRingForANegativeOffset()
        {
            var algorithm = new GrassfirePolylineOffsettingAlgorithm();

            // An L turning left: the inner corner moves in by the offset on both legs.
            IPointF2List open = algorithm.OffsetPolyline(Points(0, 0, 10, 0, 10, 10), 2, new PolylineOffsettingSettings());
            AssertPoints(open, 0, 2, 8, 2, 8, 10);

            // A counterclockwise square offset to its right (outside) grows on every side.
            IPointF2List ring = algorithm.OffsetPolyline(Points(0, 0, 10, 0, 10, 10, 0, 10, 0, 0), -2, new PolylineOffsettingSettings());
            AssertPoints(ring, -2, -2, 12, -2, 12, 12, -2, 12, -2, -2);
        }

        [Fact]
        public void DouglasPeuckerKeepsOnlyPointsFartherThanTheTolerance()
        {
            IPointF2List simplified = new DouglasPeuckerLineSimplifier().SimplifyPolyline(
                Points(0, 0, 2, 0.1f, 4, 0, 6, 5, 8, 5.1f, 10, 5), 0.5);

            AssertPoints(simplified, 0, 0, 4, 0, 6, 5, 10, 5);
        }

        [Fact]
        public void SweepLineFindsCrossingsOnlyBetweenSegmentsActiveAtTheSameTime()
        {
            var segments = new List<ILineF2>
            {
                new LineF2(0, 0, 10, 10),
                new LineF2(0, 10, 10, 0),
                // Crosses both diagonals; its start and end lie at the same y.
                new LineF2(0, 2, 10, 2),
                // Ends (y = 1) before the horizontal segment starts (y = 5), although their lines cross.
                new LineF2(30, 0, 30, 1),
                new LineF2(29, 5, 31, 5),
            };
            var sweep = new LineSegmentsIntersectionSweepAlgorithm();

            sweep.Run(segments);

            // The second diagonal runs from top to bottom, so it is active from y = 0 to y = 10.
            Assert.Equal(new[] { "2,2", "5,5", "8,2" }, sweep.Intersections
                .Select(p => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.###},{1:0.###}", p.X, p.Y))
                .OrderBy(p => p));
            Assert.Empty(sweep.CurrentLines);
        }

        [Fact]
        public void HitTestReportsNearbyVerticesNearestFirstAndTheDistanceToTheLine()
        {
            HitTestingResult result = new StandardPolylineHitTestingAlgorithm().HitTest(
                Points(0, 0, 10, 0, 12, 0, 30, 0), 11.5f, 2, 3);

            // Vertex 2 is 4.25 away squared and vertex 1 6.25; vertices 0 and 3 lie beyond 3.
            Assert.Equal(new[] { 2, 1 }, result.HitPoints.Select(p => p.PointIndex).ToArray());
            Assert.Equal(4.25f, result.HitPoints[0].SquareDistance, 3);
            // The nearest segment point lies right below the test point.
            Assert.Equal(4f, result.MinSquareDistanceToPolyline, 3);
        }
    }
}
