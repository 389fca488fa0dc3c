namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// The KML box of a ground overlay: its north, south, east and west edges in WGS 84 degrees.
	/// </summary>
	public class LatLonBox
	{
		/// <summary>
		/// Takes the edges from longitude/latitude bounds: MaxY is north, MinY south, MaxX east
		/// and MinX west.
		/// </summary>
		public LatLonBox(Bounds2 bounds)
		{
			North = bounds.MaxY;
			South = bounds.MinY;
			East = bounds.MaxX;
			West = bounds.MinX;
		}

		public double North { get; set; }
		public double South { get; set; }
		public double East { get; set; }
		public double West { get; set; }
	}
}
