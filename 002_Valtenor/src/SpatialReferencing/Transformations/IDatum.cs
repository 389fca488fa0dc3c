namespace Valtenor.SpatialReferencing.Transformations
{
	/// <summary>
	/// A geodetic datum: an ellipsoid plus an optional shift to WGS84. The conversion methods
	/// change a three-element point array in place (angles in radians, lengths in metres).
	/// </summary>
	public interface IDatum
	{
		string DatumCode { get; }
		DatumType DatumType { get; }
		/// <summary>
		/// First eccentricity squared of the ellipsoid.
		/// </summary>
		double Es { get; }
		IEllipsoid Ellipsoid { get; }

		void GeodeticToGeocentric(double?[] point);
		void GeocentricToGeodetic(double?[] point);
		void GeocentricToWgs84(double?[] point);
		void GeocentricFromWgs84(double?[] point);
	}
}
