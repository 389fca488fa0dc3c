/*
 * Converts WGS84 degrees to spherical Web Mercator metres, matching SrsWebMercator.Forward after a
 * degree-to-radian step, for points, point lists and bounding boxes.
 */
using System;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing.Srs;

namespace Valtenor.SpatialReferencing.Transformations.Specific
{
    public class Wgs84ToWebMercatorTransformation : ISrsTransformation
    {
        public IPointD2 Transform(IPointD2 sourceCoords)
        {
            double lon = GeometryUtils.Deg2Rad(sourceCoords.X);
            double lat = GeometryUtils.Deg2Rad(sourceCoords.Y);
            double x = lon * SrsWebMercator.EarthRadius;
            // As latitude approaches −90°, the tangent tends to 0 and y tends to negative
            // infinity, so near-polar input gives unusable values.
            double y = SrsWebMercator.EarthRadius * Math.Log(Math.Tan(Math.PI / 4.0 + lat / 2));
            return new PointD2(x, y);
        }

        public IPointD2List Transform(IPointD2List sourceCoords)
        {
            // The output array is sized to match the input and filled by index, so point order is
            // preserved.
            PointD2Array dest = new PointD2Array(sourceCoords.PointsCount);
            sourceCoords.ForEachPoint((i, lon, lat) => dest.SetPoint(i, Transform(new PointD2(lon, lat))));
            return dest;
        }

        public Bounds2 Transform(Bounds2 bounds)
        {
            return new Bounds2(Transform(bounds.MinPoint), Transform(bounds.MaxPoint));
        }
    }
}
