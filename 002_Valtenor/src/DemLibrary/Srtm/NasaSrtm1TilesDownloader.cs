using System.Globalization;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Downloads SRTM version 2.1 one arc-second cells; the tile index holds each cell's region
	/// number (1 to 7), which names the server folder of the cell.
	/// </summary>
	public sealed class NasaSrtm1TilesDownloader : NasaSrtmTilesDownloaderBase
	{
		public NasaSrtm1TilesDownloader(INasaSrtmV2ServerClient srtmServerClient, ISrtmIndexFetcher indexFetcher, IRasterFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper)
			: base(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper)
		{
		}

		protected override int Resolution
		{
			get { return Srtm1Source.Srtm1Resolution; }
		}

		protected override string RemoteDirectory
		{
			get { return "SRTM1"; }
		}

		/// <summary>
		/// Srtm1IndexFetcher stores the region number, e.g. 3 gives "Region_03".
		/// </summary>
		protected override string GetCellRemoteLocation(int indexCellValue)
		{
			return "Region_0" + indexCellValue.ToString(CultureInfo.InvariantCulture);
		}
	}
}
