/*
 * Supplies the SRTM1 details for the shared NASA tile downloader: 3600 intervals per degree, a
 * fixed remote product directory, and the zip file name for each cell. GetCellRemoteLocation
 * returns null for every index value.
 */
using System.Globalization;
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.SrtmV3
{
    public sealed class NasaSrtmV3R1TilesDownloader : NasaSrtmTilesDownloaderBase
    {
        public NasaSrtmV3R1TilesDownloader(INasaSrtmV3ServerClient srtmServerClient, ISrtmIndexFetcher indexFetcher, IRasterFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper)
            : base(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper)
        {
        }

        protected override int Resolution
        {
            get
            {
                return Srtm1Source.Srtm1Resolution;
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
                return "SRTMGL1.003/2000.02.11";
            }
        }

        protected override string CalculateCellRemoteZipFileName(SrtmCell cell)
        {
            // Latitude is padded to two digits and longitude to three, and the signs become
            // letters. Latitude -5 with longitude 120 gives S05E120.SRTMGL1.hgt.zip, and (0, 0)
            // gives N00E000.
            return
                string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}{1:00}{2}{3:000}.SRTMGL1.hgt.zip",
                    cell.Latitude >= 0 ? 'N' : 'S',
                    System.Math.Abs(cell.Latitude),
                    cell.Longitude >= 0 ? 'E' : 'W',
                    System.Math.Abs(cell.Longitude));
        }
    }
}
