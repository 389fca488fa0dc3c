using System;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    /// <summary>
    /// Transverse Mercator on the datum's ellipsoid (the USGS/Snyder series used by Proj4). The
    /// projection parameters come from the overridable Lat0, Long0 (radians), K0, X0 and Y0
    /// (metres); Initialize must run, after construction, before Forward or Inverse.
    /// </summary>
    public abstract class BuiltInTransverseMercatorSrsBase : BuiltInSrsBase
    {
        private const int MaxFootpointIterations = 6;

        private double a;
        private double es;
        private double ep2;
        private double e0;
        private double e1;
        private double e2;
        private double e3;
        private double ml0;

        protected BuiltInTransverseMercatorSrsBase(IDatum datum)
            : base(datum)
        {
        }

        /// <summary>
        /// Derives the ellipsoid constants and the meridian distance of the origin latitude.
        /// </summary>
        public override void Initialize()
        {
            a = Ellipsoid.SemimajorRadius;
            es = Datum.Es;
            ep2 = es / (1.0 - es);
            e0 = ProjectionUtils.CalculateE0(es);
            e1 = ProjectionUtils.CalculateE1(es);
            e2 = ProjectionUtils.CalculateE2(es);
            e3 = ProjectionUtils.CalculateE3(es);
            ml0 = a * ProjectionUtils.CalculateMl(e0, e1, e2, e3, Lat0);
        }

        /// <summary>
        /// Longitude and latitude in radians in coords[0] and coords[1] become easting and
        /// northing in metres.
        /// </summary>
        public override void Forward(double?[] coords)
        {
            double lon = coords[0].Value;
            double lat = coords[1].Value;

            double deltaLon = ProjectionUtils.AdjustLon(lon - Long0);
            double sinPhi = Math.Sin(lat);
            double cosPhi = Math.Cos(lat);

            double al = cosPhi * deltaLon;
            double als = al * al;
            double c = ep2 * cosPhi * cosPhi;
            double tq = Math.Tan(lat);
            double t = tq * tq;
            double con = 1.0 - es * sinPhi * sinPhi;
            double n = a / Math.Sqrt(con);
            double ml = a * ProjectionUtils.CalculateMl(e0, e1, e2, e3, lat);

            coords[0] = K0 * n * al * (1.0 + als / 6.0 * (1.0 - t + c + als / 20.0 * (5.0 - 18.0 * t + t * t + 72.0 * c - 58.0 * ep2))) + X0;
            coords[1] = K0 * (ml - ml0 + n * tq * (als * (0.5 + als / 24.0 * (5.0 - t + 9.0 * c + 4.0 * c * c + als / 30.0 * (61.0 - 58.0 * t + t * t + 600.0 * c - 330.0 * ep2))))) + Y0;
        }

        /// <summary>
        /// Easting and northing in metres in coords[0] and coords[1] become longitude and latitude
        /// in radians. The footpoint latitude is found by iteration.
        /// </summary>
        public override void Inverse(double?[] coords)
        {
            double x = coords[0].Value - X0;
            double y = coords[1].Value - Y0;

            double con = (ml0 + y / K0) / a;
            double phi = con;
            for (int i = 0; i < MaxFootpointIterations; i++)
            {
                double deltaPhi = ((con + e1 * Math.Sin(2.0 * phi) - e2 * Math.Sin(4.0 * phi) + e3 * Math.Sin(6.0 * phi)) / e0) - phi;
                phi += deltaPhi;
                if (Math.Abs(deltaPhi) <= ProjectionUtils.Epsilon)
                {
                    break;
                }
            }

            if (Math.Abs(phi) < Math.PI / 2)
            {
                double sinPhi = Math.Sin(phi);
                double cosPhi = Math.Cos(phi);
                double tanPhi = Math.Tan(phi);
                double c = ep2 * cosPhi * cosPhi;
                double cs = c * c;
                double t = tanPhi * tanPhi;
                double ts = t * t;
                con = 1.0 - es * sinPhi * sinPhi;
                double n = a / Math.Sqrt(con);
                double r = n * (1.0 - es) / con;
                double d = x / (n * K0);
                double ds = d * d;

                coords[1] = phi - (n * tanPhi * ds / r) * (0.5 - ds / 24.0 * (5.0 + 3.0 * t + 10.0 * c - 4.0 * cs - 9.0 * ep2 - ds / 30.0 * (61.0 + 90.0 * t + 298.0 * c + 45.0 * ts - 252.0 * ep2 - 3.0 * cs)));
                coords[0] = ProjectionUtils.AdjustLon(Long0 + (d * (1.0 - ds / 6.0 * (1.0 + 2.0 * t + c - ds / 20.0 * (5.0 - 2.0 * c + 28.0 * t - 3.0 * cs + 8.0 * ep2 + 24.0 * ts))) / cosPhi));
            }
            else
            {
                coords[1] = Math.PI / 2 * Math.Sign(y);
                coords[0] = Long0;
            }
        }
    }
}
