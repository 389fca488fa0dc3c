namespace Karta.MapProjections.WebMercator
{
	/// <summary>
	/// Keys of the map observer parameters that drive the web Mercator projection. The values match
	/// the keys <see cref="WebMercatorProjection"/> reads: the centre longitude and latitude in
	/// degrees and the zoom level.
	/// </summary>
	public static class WebMercatorProjectionParameters
	{
		/// <summary>
		/// Longitude of the map centre, in degrees (-180 to 180).
		/// </summary>
		public const int CenterCoordX = 0;

		/// <summary>
		/// Latitude of the map centre, in degrees (within the Mercator limits of about ±85.05).
		/// </summary>
		public const int CenterCoordY = 1;

		/// <summary>
		/// Zoom level; each step doubles the map scale.
		/// </summary>
		public const int Zoom = 2;
	}
}
