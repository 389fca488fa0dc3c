namespace Valtenor.Geometry.ExternalFormats.Google
{
	/// <summary>
	/// Marks the objects a KML element can hold (overlays, placemarks and so on).
	/// </summary>
	public interface IKmlObject
	{
	}
}
