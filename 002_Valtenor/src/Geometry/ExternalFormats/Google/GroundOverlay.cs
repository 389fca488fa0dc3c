namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// A KML image draped over the terrain within a latitude/longitude box.
	/// </summary>
	public class GroundOverlay : IGroundOverlay
	{
		public IKmlIcon Icon { get; set; }
		public LatLonBox LatLonBox { get; set; }
	}
}
