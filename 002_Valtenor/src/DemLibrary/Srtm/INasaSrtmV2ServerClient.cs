namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Client of NASA's SRTM version 2.1 HTTP server.
	/// </summary>
	public interface INasaSrtmV2ServerClient : ISrtmServerClient
	{
		/// <summary>
		/// The base address; it must end with '/'.
		/// </summary>
		string SrtmServerUrl { get; set; }
	}
}
