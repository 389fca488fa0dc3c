/*
 * A spatial reference system with no datum and no EPSG code, identified only by its fixed id and
 * display name, whose projection parameters all stay at the base defaults.
 */
using System;
using Valtenor.Geometry;
using Valtenor.MapProjections;

namespace Valtenor.SpatialReferencing.Srs
{
    public class GeometricSrs : BuiltInSrsBase
    {
        /// <summary>
        /// Passes a null datum, so Datum returns null for this system.
        /// </summary>
        public GeometricSrs()
            : base(null)
        {
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public override int Srid { get { throw new System.NotImplementedException(); } }
        public override string SrsId { get { return "GeometricSRS"; } }
        public override int? EpsgCode { get { return null; } }
        public override string SrsName { get { return "Geometric SRS"; } }

        /// <summary>
        /// Nothing to prepare, since every projection parameter keeps the base class default.
        /// </summary>
        public override void Initialize()
        {
        }

        public override void Inverse(double?[] coords)
        {
            throw new NotImplementedException();
        }

        public override void Forward(double?[] coords)
        {
            throw new NotImplementedException();
        }

        public override IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset)
        {
            throw new NotImplementedException();
        }

        public override IMapProjectionSystem CreateDefaultMapProjection()
        {
            throw new NotImplementedException();
        }
    }
}
