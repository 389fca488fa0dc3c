/*
 * A KML document holding only its root element, which may be null.
 */
namespace Valtenor.Geometry.ExternalFormats.Google
{
	public class KmlDocument : IKmlDocument
	{
		public IKmlElement RootElement { get; set; }
	}
}
