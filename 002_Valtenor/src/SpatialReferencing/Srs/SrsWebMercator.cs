/*
 * Spherical Web Mercator, EPSG 3857, with no datum. Forward turns a longitude and latitude in
 * radians, held in a two-slot array, into metres in place, and Inverse reverses this on the same
 * array.
 */
using System;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Valtenor.SpatialReferencing.Srs
{
    public class SrsWebMercator : BuiltInSrsBase
    {
        /// <summary>
        /// Sphere radius used in both directions, equal to the WGS84 semi-major axis.
        /// </summary>
        public const double EarthRadius = 6378137.0;

        public SrsWebMercator()
            : base(null)
        {
        }

        public override int? EpsgCode { get { return 3857; } }
        public override int Srid { get { return 3857; } }
        public override string SrsId { get { return "EPSG:3857"; } }
        public override string SrsName { get { return "SR-ORG:6864"; } }

        public override void Initialize()
        {
        }

        public override void Inverse(double?[] coords)
        {
            // Both slots must hold values, since .Value throws InvalidOperationException on null.
            double x = coords[0].Value;
            double y = coords[1].Value;
            coords[0] = x / EarthRadius;
            coords[1] = 2 * (Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 4);
        }

        public override void Forward(double?[] coords)
        {
            double lam = coords[0].Value;
            double phi = coords[1].Value;
            coords[0] = lam * EarthRadius;
            // At phi = 0, tan(π/4) is 1 and its log is 0, so the equator maps to y = 0. The value
            // of y grows without bound toward the poles.
            coords[1] = EarthRadius * Math.Log(Math.Tan(Math.PI / 4.0 + phi / 2));
        }

        public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
        {
            throw new NotImplementedException();
        }

        public override IMapProjectionSystem CreateDefaultMapProjection()
        {
            throw new NotSupportedException();
        }
    }
}
