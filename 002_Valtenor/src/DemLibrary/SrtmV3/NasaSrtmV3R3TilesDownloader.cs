/*
 * Supplies the SRTM3 details for the shared NASA tile downloader: 1200 intervals per degree, a
 * fixed remote product directory, a null location for every index value, and the zip file name for
 * each cell.
 */
using System;
using System.Globalization;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.SrtmV3
{
	public sealed class NasaSrtmV3R3TilesDownloader : NasaSrtmTilesDownloaderBase
	{
		public NasaSrtmV3R3TilesDownloader(INasaSrtmV3ServerClient srtmServerClient, ISrtmIndexFetcher indexFetcher, IRasterFileReader cellFileReader,
			IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper )
			: base(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper)
		{
		}

		protected override int Resolution
		{
			get
			{
				return Srtm3Source.Srtm3Resolution;
			}
		}

		protected override string GetCellRemoteLocation(int indexCellValue)
		{
			return null;
		}

		protected override string RemoteDirectory
		{
			get
			{
				return "SRTMGL3.003/2000.02.11";
			}
		}

		protected override string CalculateCellRemoteZipFileName(SrtmCell cell)
		{
			// Follows the SRTM1 naming pattern with the SRTMGL3 suffix, so latitude 27 with
			// longitude -86 gives N27W086.SRTMGL3.hgt.zip.
			return
				string.Format(
					CultureInfo.InvariantCulture,
					"{0}{1:00}{2}{3:000}.SRTMGL3.hgt.zip",
					cell.Latitude >= 0 ? 'N' : 'S',
					System.Math.Abs(cell.Latitude),
					cell.Longitude >= 0 ? 'E' : 'W',
					System.Math.Abs(cell.Longitude));
		}
	}
}
