using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// A spatial reference system: its identification, datum and the Proj4-style forward and
    /// inverse conversions between its own coordinates and geographic radians.
    /// </summary>
    public interface ISpatialReferenceSystem
    {
        int Srid { get; }
        string SrsId { get; }
        /// <summary>
        /// Axis order and directions as three letters, "enu" for east-north-up.
        /// </summary>
        string Axis { get; }
        IDatum Datum { get; }
        /// <summary>
        /// Longitude of the prime meridian east of Greenwich in radians, null for Greenwich.
        /// </summary>
        double? FromGreenwich { get; }
        /// <summary>
        /// Factor that turns coordinate units into metres, null when no scaling is needed.
        /// </summary>
        double? ToMeter { get; }

        /// <summary>
        /// Turns this system's coordinates into geographic longitude and latitude in radians, in
        /// place.
        /// </summary>
        void Inverse(double?[] coords);
        /// <summary>
        /// Turns geographic longitude and latitude in radians into this system's coordinates, in
        /// place.
        /// </summary>
        void Forward(double?[] coords);
        /// <summary>
        /// Converts an offset given in this system's units at the given location into metres.
        /// </summary>
        IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset);
        IMapProjectionSystem CreateDefaultMapProjection();
    }
}
