/*
 * Fixed definition of EPSG 3787, a transverse Mercator grid. Its datum is built from the "bessel"
 * ellipsoid name plus a seven-value parameter string, and its origin and scale come from the
 * overrides below.
 */
using System;
using Valtenor.Geometry;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    public sealed class SrsMgiSloveneNatGrid : BuiltInTransverseMercatorSrsBase
    {
        public SrsMgiSloveneNatGrid()
            : base(Datums.CreateDatum("bessel","577.326,90.129,463.919,5.137,1.474,5.297,2.4232"))
        {
            // Runs after the base constructor has stored the datum, and because the parameter
            // overrides return constants, their values are already in place for anything
            // Initialize reads.
            Initialize();
        }

        public override int? EpsgCode { get { return 3787; } }
        public override int Srid { get { return 3787; } }
        public override string SrsId { get { return "EPSG:3787"; } }
        public override string SrsName { get { return "MGI / Slovene National Grid"; } }
        /// <summary>
        /// Slovene National Grid: transverse Mercator on 15°E, scale 0.9999, false easting
        /// 500000 m and false northing -5000000 m.
        /// </summary>
        public override double Long0 { get { return GeometryUtils.Deg2Rad(15.0); } }
        public override double K0 { get { return 0.9999; } }
        public override double X0 { get { return 500000.0; } }
        public override double Y0 { get { return -5000000.0; } }

	    /// <summary>
	    /// Returns offset unchanged and ignores location, since the grid values are already in
	    /// metres.
	    /// </summary>
	    public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
		{
			return offset;
		}

        public override Valtenor.MapProjections.IMapProjectionSystem CreateDefaultMapProjection()
        {
            throw new NotImplementedException();
        }
    }
}
