using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Downloads SRTM version 2.1 three arc-second cells; the tile index holds each cell's
	/// continental region, which is the server folder of the cell.
	/// </summary>
	public sealed class NasaSrtm3TilesDownloader : NasaSrtmTilesDownloaderBase
	{
		public NasaSrtm3TilesDownloader(INasaSrtmV2ServerClient srtmServerClient, ISrtmIndexFetcher indexFetcher, IRasterFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper)
			: base(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper)
		{
		}

		protected override int Resolution
		{
			get { return Srtm3Source.Srtm3Resolution; }
		}

		protected override string RemoteDirectory
		{
			get { return "SRTM3"; }
		}

		/// <summary>
		/// Srtm3IndexFetcher stores the region's enum value, e.g. 2 gives "Eurasia".
		/// </summary>
		protected override string GetCellRemoteLocation(int indexCellValue)
		{
			return ((Srtm3ContinentalRegion)indexCellValue).ToString();
		}
	}
}
