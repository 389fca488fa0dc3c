using Valtenor.Common.Tasks;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Abstraction over the weirdly tricky task of building (or downloading) an index of all
	/// available SRTM files.
	/// </summary>
	public interface ISrtmIndexFetcher
	{
		/// <summary>
		/// The cache folder lets a later call reuse an index it already has.
		/// </summary>
		SrtmIndex FetchSrtmIndex( ITaskExecutionContext taskExecutionContext, string cacheDirectoryPath );
	}
}
