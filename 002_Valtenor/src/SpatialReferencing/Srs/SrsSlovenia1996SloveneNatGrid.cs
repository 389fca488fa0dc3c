using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    public sealed class SrsSlovenia1996SloveneNatGrid : BuiltInTransverseMercatorSrsBase
    {
        private readonly IMapProjectionFactory mapProjectionFactory;

        /// <summary>
        /// GRS80 ellipsoid with all seven datum parameters set to zero.
        /// </summary>
        public SrsSlovenia1996SloveneNatGrid(IMapProjectionFactory mapProjectionFactory)
            : base(Datums.CreateDatum("GRS80", "0,0,0,0,0,0,0"))
        {
            this.mapProjectionFactory = mapProjectionFactory;
            Initialize();
        }

        public override int? EpsgCode { get { return 3794; } }
        public override int Srid { get { return 3794; } }
        public override string SrsId { get { return "EPSG:3794"; } }
        public override string SrsName { get { return "Slovenia 1996 / Slovene National Grid"; } }

        /// <summary>
        /// Grid units are metres, so the offset is returned unchanged.
        /// </summary>
        public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
        {
            return offset;
        }

        public override IMapProjectionSystem CreateDefaultMapProjection()
        {
            // Uses the same code, 3794, as Srid.
            var mapProjectionSystem = mapProjectionFactory.CreateProjection(3794);
            return mapProjectionSystem;
        }
    }
}
