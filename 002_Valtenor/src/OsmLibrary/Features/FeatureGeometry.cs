namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using Valtenor.Geometry;

    /// <summary>
    /// Geometry shared by the OSM feature elements: building point lists from node IDs and the
    /// center point of a ring.
    /// </summary>
    internal static class FeatureGeometry
    {
        /// <summary>
        /// The Earth radius used for areas, in metres.
        /// </summary>
        public const double EarthRadius = 6371000.0;

        /// <summary>
        /// Builds the points of the nodes, skipping the nodes the data source does not have.
        /// </summary>
        public static PointD2List BuildPoints(IEnumerable<long> nodeIds, int nodesCount, IOsmDataFastAccess osmDataSource)
        {
            if (osmDataSource == null)
            {
                throw new InvalidOperationException("The OSM data source is not set.");
            }

            PointD2List points = new PointD2List(nodesCount);
            foreach (long nodeId in nodeIds)
            {
                if (osmDataSource.HasNode(nodeId))
                {
                    OsmNode node = osmDataSource.GetNode(nodeId);
                    points.AddPoint(node.X, node.Y);
                }
            }

            return points;
        }

        /// <summary>
        /// The area-weighted centroid of the ring; for a degenerate ring (no area) the middle of its
        /// bounds.
        /// </summary>
        public static PointD2 RingCenter(IPointD2List points)
        {
            int count = points.PointsCount;
            double doubleArea = 0, cx = 0, cy = 0;
            for (int i = 0; i < count; i++)
            {
                double x0, y0, x1, y1;
                points.GetPoint(i, out x0, out y0);
                points.GetPoint((i + 1) % count, out x1, out y1);
                double cross = (x0 * y1) - (x1 * y0);
                doubleArea += cross;
                cx += (x0 + x1) * cross;
                cy += (y0 + y1) * cross;
            }

            if (count < 3 || Math.Abs(doubleArea) < 1e-18)
            {
                return new Bounds2(points).Center;
            }

            return new PointD2(cx / (3 * doubleArea), cy / (3 * doubleArea));
        }

        /// <summary>
        /// The area of the ring in square metres (on a sphere).
        /// </summary>
        public static double RingArea(IPointD2List points)
        {
            return Math.Abs(GeometryUtils.SphericalPolygonArea(EarthRadius, points));
        }
    }
}
