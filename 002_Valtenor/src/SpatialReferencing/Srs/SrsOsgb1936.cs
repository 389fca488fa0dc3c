/*
 * Fixed definition of the British National Grid, EPSG 27700, on the OSGB36 datum. It is a
 * transverse Mercator setup with true origin 49°N, 2°W, and the scale and false offsets come from
 * the overrides. Map projections are obtained from the injected factory under the same code.
 */
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Osgb")]
    public sealed class SrsOsgb1936 : BuiltInTransverseMercatorSrsBase
    {
        #region Variables/Constants

        private readonly IMapProjectionFactory mapProjectionFactory;
        /// <summary>
        /// Static and computed once through Deg2Rad, and the negative longitude places the origin
        /// west of Greenwich.
        /// </summary>
        private static readonly double lat0 = GeometryUtils.Deg2Rad(49.0);
        private static readonly double lon0 = GeometryUtils.Deg2Rad(-2.0);

        #endregion Variables/Constants

        public SrsOsgb1936(IMapProjectionFactory mapProjectionFactory)
            : base(Datums.GetDatum("OSGB36"))
        {
            // Kept for CreateDefaultMapProjection. It is not null-checked here, so a null factory
            // causes a NullReferenceException only when a projection is requested.
            this.mapProjectionFactory = mapProjectionFactory;
            Initialize();
        }

        public override int? EpsgCode { get { return 27700; } }
        public override int Srid { get { return 27700; } }
        public override string SrsId { get { return "OSGB 1936"; } }
        public override string SrsName { get { return "OSGB 1936 / British National Grid"; } }
        public override double Lat0 { get { return lat0; } }
        public override double Long0 { get { return lon0; } }
        public override double K0 { get { return 0.9996012717; } }
        public override double X0 { get { return 400000.0; } }
        public override double Y0 { get { return -100000.0; } }

	    public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
		{
            // no conversion needed
			return offset;
		}

        public override IMapProjectionSystem CreateDefaultMapProjection()
        {
            var mapProjectionSystem = mapProjectionFactory.CreateProjection(27700);
            return mapProjectionSystem;
        }
    }
}
