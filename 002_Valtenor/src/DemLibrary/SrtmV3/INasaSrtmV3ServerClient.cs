using Valtenor.DemLibrary.Srtm;

namespace Valtenor.DemLibrary.SrtmV3
{
	/// <summary>
	/// Client of NASA's SRTM version 3 (EarthData) HTTPS server.
	/// </summary>
	public interface INasaSrtmV3ServerClient : ISrtmServerClient
	{
		/// <summary>
		/// The base address; it must end with '/'.
		/// </summary>
		string SrtmServerUrl { get; set; }
	}
}
