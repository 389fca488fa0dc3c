/*
 * Contract that writes a KML document to a named file.
 */
namespace Valtenor.Geometry.ExternalFormats.Google
{
	public interface IKmlWriter
	{
		void Write( IKmlDocument kmlDocument, string fileName );
	}
}
