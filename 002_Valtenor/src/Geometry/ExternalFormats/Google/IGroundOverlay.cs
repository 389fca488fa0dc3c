/*
 * KML ground overlay contract with a settable icon and a lat-lon box.
 */
namespace Valtenor.Geometry.ExternalFormats.Google
{
	public interface IGroundOverlay : IOverlay, IKmlObject
	{
		IKmlIcon Icon { get; set; }
		LatLonBox LatLonBox { get; }
	}
}
