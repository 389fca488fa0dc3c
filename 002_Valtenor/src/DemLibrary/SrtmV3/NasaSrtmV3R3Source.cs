using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.SrtmV3
{
	public class NasaSrtmV3R3Source : Srtm3Source
	{
		public const string NasaSrtmV3R3SourceId = "SRTMV3R3";
		#region <<< Construction >>>
		public NasaSrtmV3R3Source( INasaSrtmV3ServerClient srtmServerClient, SrtmV3R3IndexFetcher indexFetcher, ISrtm3CellFileReader cellFileReader,
			IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper )
			: base( new NasaSrtmV3R3TilesDownloader( srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper ) )
		{
		}
		#endregion

		#region <<< IDemRasterSource interface >>>
		public override string AttributionText { get { return string.Empty; } set { /* NOP */ } }

		public override string CopyrightDetails
		{
			get { return string.Empty; }
		}

		public override string SourceId
		{
			get { return NasaSrtmV3R3SourceId; }
		}

		public override string SourceDescription
		{
			get { return string.Empty; }
		}
		#endregion

		/// <summary>
		/// Relies on TilesFetcher being the NasaSrtmV3R3TilesDownloader passed to the base
		/// constructor; any other fetcher would make the cast throw.
		/// </summary>
		public void ClearCache()
		{
			((NasaSrtmTilesDownloaderBase)TilesFetcher).ClearCache();
		}
	}
}
