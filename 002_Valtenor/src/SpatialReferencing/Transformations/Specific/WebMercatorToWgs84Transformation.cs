/*
 * Converts Web Mercator metres to WGS84 degrees using the same spherical inverse as
 * SrsWebMercator.Inverse, for single points, point lists and bounding boxes.
 */
using System;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing.Srs;

namespace Valtenor.SpatialReferencing.Transformations.Specific
{
    public class WebMercatorToWgs84Transformation : ISrsTransformation
    {
        public IPointD2 Transform(IPointD2 sourceCoords)
        {
            double lon = sourceCoords.X;
            double lat = sourceCoords.Y;
            double x = lon / SrsWebMercator.EarthRadius;
            double y = 2 * (Math.Atan(Math.Exp(lat / SrsWebMercator.EarthRadius)) - Math.PI / 4);
            // For example, an input of (20037508.34, 0) gives π and 0 radians, which is 180°
            // longitude and 0° latitude.
            return new PointD2(GeometryUtils.Rad2Deg(x), GeometryUtils.Rad2Deg(y));
        }

        public IPointD2List Transform(IPointD2List sourceCoords)
        {
            PointD2Array dest = new PointD2Array(sourceCoords.PointsCount);
            sourceCoords.ForEachPoint((i, x, y) => dest.SetPoint(i, Transform(new PointD2(x, y))));
            return dest;
        }

        public Bounds2 Transform(Bounds2 bounds)
        {
            // Only the two corners are converted. The output x depends only on the input x and y
            // only on y, each increasing, so min and max stay in order.
            return new Bounds2(Transform(bounds.MinPoint), Transform(bounds.MaxPoint));
        }
    }
}
