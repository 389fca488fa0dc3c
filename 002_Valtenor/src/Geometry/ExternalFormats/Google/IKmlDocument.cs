/*
 * KML document contract that exposes its single root element.
 */
namespace Valtenor.Geometry.ExternalFormats.Google
{
	public interface IKmlDocument
	{
		IKmlElement RootElement { get; }
	}
}
