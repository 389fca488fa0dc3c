/*
 * Presents a single OSM way as a polygon feature, taking its points from the base class and adding
 * area, a cached center point, validity and element info.
 */
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polygons;

namespace Valtenor.OsmLibrary.Features
{
    public class OsmWayAsFeaturePolygon : OsmWayAsFeatureElementBase, IFeaturePolygonElement
    {
        PointD2? centerPoint;

        public OsmWayAsFeaturePolygon(OsmWay way, IOsmDataFastAccess osmDataSource)
            : base(way, osmDataSource)
        { }

        public double Area
        {
            get
            {
                // Abs keeps the area non-negative whatever sign the spherical calculation returns
                // for the given point order.
                return System.Math.Abs(GeometryUtils.SphericalPolygonArea(GeometryUtils.EarthMeanRadius, Points));
            }
        }

        public FeatureElementInfo ElementInfo
        {
            get
            {
                var elementInfo = new FeatureElementInfo("OSM way", Way);
                elementInfo.Id = Way.ObjectId;
                elementInfo.Properties.Add("nodes", Way.NodesCount);
                return elementInfo;
            }
        }

        public PointD2 CenterPoint
        {
            get
            {
                // The center point is computed on first access and then cached, so later changes
                // to Points do not move it.
                if (!centerPoint.HasValue)
                {
                    IPolygonCenterPointFinder pointFinder = new GarbenorPolygonCenterPointFinder();
                    centerPoint = pointFinder.FindCenterPoint(Points);
                }
                return centerPoint.Value;
            }
        }

        public bool IsMultipolygon
        {
            get
            {
                return false;
            }
        }

        public bool IsValidPolygon
        {
            get
            {
                PointD2List points = Points;
                // Fewer than three points cannot enclose an area, so a two-node way, for example,
                // gives false.
                return points.PointsCount >= 3;
            }
        }
    }
}
