using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// The built-in SRTM version 2.1 source at three arc-seconds ("SRTM3", the default DEM
	/// source), downloading cells from NASA's server.
	/// </summary>
	public class NasaSrtm3Source : Srtm3Source
	{
		public const string NasaSrtm3SourceId = "SRTM3";

		public NasaSrtm3Source(INasaSrtmV2ServerClient srtmServerClient, Srtm3IndexFetcher indexFetcher, ISrtm3CellFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper)
			: base(new NasaSrtm3TilesDownloader(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper))
		{
		}

		#region <<< IDemRasterSource interface >>>
		public override string AttributionText { get { return "SRTM data: NASA"; } set { /* NOP */ } }

		public override string CopyrightDetails
		{
			get { return "Shuttle Radar Topography Mission (SRTM) version 2.1, NASA / USGS (public domain)"; }
		}

		public override string SourceId
		{
			get { return NasaSrtm3SourceId; }
		}

		public override string SourceDescription
		{
			get { return "NASA SRTM 2.1, 3 arc-seconds"; }
		}
		#endregion

		/// <summary>
		/// The cast holds because the constructor always passes a NasaSrtm3TilesDownloader.
		/// </summary>
		public void ClearCache()
		{
			((NasaSrtmTilesDownloaderBase)TilesFetcher).ClearCache();
		}
	}
}
