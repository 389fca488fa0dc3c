namespace Valtenor.SpatialReferencing.Transformations
{
	/// <summary>
	/// How a datum relates to WGS84.
	/// </summary>
	public enum DatumType
	{
		/// <summary>
		/// No datum information; coordinates are never shifted.
		/// </summary>
		NoDatum,
		/// <summary>
		/// Three translation parameters to WGS84.
		/// </summary>
		Param3,
		/// <summary>
		/// Seven Helmert parameters (translations, rotations and scale) to WGS84.
		/// </summary>
		Param7,
		/// <summary>
		/// Same as WGS84, no shift.
		/// </summary>
		Wgs84,
	}
}
