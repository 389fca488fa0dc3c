/*
 * Describes the Alps DEM at one arc-second by reusing the SRTM1 source logic. Tiles come from a
 * Viewfinder Panoramas downloader, which fetches zipped cells into the disk cache. The
 * constructor's services go straight to that downloader.
 */
using Valtenor.Common.Caching;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Web;
using Valtenor.DemLibrary.Srtm;

namespace Valtenor.DemLibrary.ViewfinderPanoramas
{
	/// <summary>
	/// The Alps at one arc-second from Viewfinder Panoramas (DEM1), in the SRTM1 .hgt format.
	/// </summary>
	public class AlpsDem1Source : Srtm1Source
	{
		public const string AlpsDem1SourceId = "ALPSDEM1";

		public AlpsDem1Source(ISrtm1CellFileReader cellFileReader, IDiskCache diskCache, IFileSystem fileSystem, IZipper zipper, IWebClientFactory webClientFactory)
			: base(new ViewfinderPanoramasTilesDownloader(cellFileReader, diskCache, fileSystem, zipper, webClientFactory))
		{
		}

		#region <<< IDemRasterSource interface >>>
		/// <summary>
		/// The setter ignores any value, so this text always stays the same.
		/// </summary>
		public override string AttributionText { get { return "DEM: viewfinderpanoramas.org"; } set { /* NOP */ } }

		public override string CopyrightDetails
		{
			get { return "Alps DEM1 by Jonathan de Ferranti, viewfinderpanoramas.org"; }
		}

		public override string SourceId
		{
			get { return AlpsDem1SourceId; }
		}

		public override string SourceDescription
		{
			get { return "Alps, 1 arc-second (Viewfinder Panoramas)"; }
		}
		#endregion
	}
}
