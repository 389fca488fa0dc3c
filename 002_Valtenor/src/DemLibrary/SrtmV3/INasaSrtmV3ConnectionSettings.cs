/*
 * Settings contract that exposes an authentication token and whether one is specified.
 */
namespace Valtenor.DemLibrary.SrtmV3
{
	public interface INasaSrtmV3ConnectionSettings
	{
		bool IsAuthenticationTokenSpecified { get; }
		string AuthenticationToken { get; }
	}
}
