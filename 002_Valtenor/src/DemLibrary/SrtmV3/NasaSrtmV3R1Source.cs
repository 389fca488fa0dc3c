using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Srtm;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.SrtmV3
{
    public class NasaSrtmV3R1Source : Srtm1Source
    {
        public const string NasaSrtmV3R1SourceId = "SRTMV3R1";

        public NasaSrtmV3R1Source(INasaSrtmV3ServerClient srtmServerClient, SrtmV3R1IndexFetcher indexFetcher, ISrtm1CellFileReader cellFileReader, Common.Caching.IDiskCache diskCache, Common.FileSystem.IFileSystem fileSystem, Common.FileSystem.IZipper zipper)
            : base(new NasaSrtmV3R1TilesDownloader(srtmServerClient, indexFetcher, cellFileReader, diskCache, fileSystem, zipper))
        {
        }

        #region IDemRasterSource interface
        public override string AttributionText { get { return string.Empty; } set { /* NOP */ } }

        public override string CopyrightDetails
        {
            get { return string.Empty; }
        }

        public override string SourceId
        {
            get { return NasaSrtmV3R1SourceId; }
        }

        public override string SourceDescription
        {
            get { return string.Empty; }
        }
        #endregion

        /// <summary>
        /// The cast works because the constructor passes the base a NasaSrtmV3R1TilesDownloader,
        /// which derives from NasaSrtmTilesDownloaderBase. That class does the actual cache
        /// clearing.
        /// </summary>
        public void ClearCache()
        {
            ((NasaSrtmTilesDownloaderBase)TilesFetcher).ClearCache();
        }
    }
}
