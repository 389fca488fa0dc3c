/*
 * Fixed definition of EPSG 3794, the Slovene National Grid, on a "GRS80" datum given a parameter
 * string of seven zeros. It shares its transverse Mercator origin, scale and false offsets with
 * the MGI system. It differs from that system in its datum and in handing projection creation to
 * the injected factory.
 */
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    public sealed class SrsSlovenia1996SloveneNatGrid : BuiltInTransverseMercatorSrsBase
    {
        private readonly IMapProjectionFactory mapProjectionFactory;

        public SrsSlovenia1996SloveneNatGrid(IMapProjectionFactory mapProjectionFactory)
            : base(Datums.CreateDatum("GRS80", "0,0,0,0,0,0,0"))
        {
            // Kept for CreateDefaultMapProjection, and Initialize is called only after it is
            // stored, once all instance state is in place.
            this.mapProjectionFactory = mapProjectionFactory;
            Initialize();
        }

        public override int? EpsgCode { get { return 3794; } }
        public override int Srid { get { return 3794; } }
        public override string SrsId { get { return "EPSG:3794"; } }
        public override string SrsName { get { return "Slovenia 1996 / Slovene National Grid"; } }
        /// <summary>
        /// Slovene National Grid: transverse Mercator on 15°E, scale 0.9999, false easting
        /// 500000 m and false northing -5000000 m.
        /// </summary>
        public override double Long0 { get { return GeometryUtils.Deg2Rad(15.0); } }
        public override double K0 { get { return 0.9999; } }
        public override double X0 { get { return 500000.0; } }
        public override double Y0 { get { return -5000000.0; } }

        public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
        {
            // Grid values are already in metres, so offset is returned as is and location is
            // unused.
            return offset;
        }

        public override IMapProjectionSystem CreateDefaultMapProjection()
        {
            var mapProjectionSystem = mapProjectionFactory.CreateProjection(3794);
            return mapProjectionSystem;
        }
    }
}
