namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// Marks KML overlays: images drawn over or on the globe.
	/// </summary>
	public interface IOverlay
	{
	}
}
