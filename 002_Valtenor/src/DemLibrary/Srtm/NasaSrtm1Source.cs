using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// The built-in SRTM version 2.1 source at one arc-second ("SRTM1"), downloading cells
	/// from NASA's server.
	/// </summary>
	public class NasaSrtm1Source : Srtm1Source
	{
		public const string NasaSrtm1SourceId = "SRTM1";

		public NasaSrtm1Source(INasaSrtmV2ServerClient srtmServerClient, Srtm1IndexFetcher indexFetcher, ISrtm1CellFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper)
			: base(new NasaSrtm1TilesDownloader(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper))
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
			get { return NasaSrtm1SourceId; }
		}

		public override string SourceDescription
		{
			get { return "NASA SRTM 2.1, 1 arc-second"; }
		}
		#endregion

		/// <summary>
		/// The cast holds because the constructor always passes a NasaSrtm1TilesDownloader.
		/// </summary>
		public void ClearCache()
		{
			((NasaSrtmTilesDownloaderBase)TilesFetcher).ClearCache();
		}
	}
}
